namespace TELTATRA.Notifier.Mobile.Business.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MobileStringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MobileStringResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELTATRA.Notifier.Mobile.Business.Resources.MobileStringResources", typeof(MobileStringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Error_ConnectionNameMustBeLessThan64Characters {
            get {
                return ResourceManager.GetString("Error_ConnectionNameMustBeLessThan64Characters", resourceCulture);
            }
        }
        
        public static string Error_DemoEmail {
            get {
                return ResourceManager.GetString("Error_DemoEmail", resourceCulture);
            }
        }
        
        public static string Error_FetchingGateway {
            get {
                return ResourceManager.GetString("Error_FetchingGateway", resourceCulture);
            }
        }
        
        public static string Error_FetchingGatewayConfig {
            get {
                return ResourceManager.GetString("Error_FetchingGatewayConfig", resourceCulture);
            }
        }
        
        public static string Error_GatewayNameMustBeLessThan64Characters {
            get {
                return ResourceManager.GetString("Error_GatewayNameMustBeLessThan64Characters", resourceCulture);
            }
        }
        
        public static string Error_HostnameRequired {
            get {
                return ResourceManager.GetString("Error_HostnameRequired", resourceCulture);
            }
        }
        
        public static string Error_InvalidEmailAddress {
            get {
                return ResourceManager.GetString("Error_InvalidEmailAddress", resourceCulture);
            }
        }
        
        public static string Error_NotifierRuntimeNotRunning {
            get {
                return ResourceManager.GetString("Error_NotifierRuntimeNotRunning", resourceCulture);
            }
        }
        
        public static string Error_SendingNotificationToCloud {
            get {
                return ResourceManager.GetString("Error_SendingNotificationToCloud", resourceCulture);
            }
        }
        
        public static string Error_UnableToRequestAck {
            get {
                return ResourceManager.GetString("Error_UnableToRequestAck", resourceCulture);
            }
        }
        
        public static string FriendlyName_AlarmSound {
            get {
                return ResourceManager.GetString("FriendlyName_AlarmSound", resourceCulture);
            }
        }
        
        public static string FriendlyName_ChatSound {
            get {
                return ResourceManager.GetString("FriendlyName_ChatSound", resourceCulture);
            }
        }
        
        public static string FriendlyName_ConnectionId {
            get {
                return ResourceManager.GetString("FriendlyName_ConnectionId", resourceCulture);
            }
        }
        
        public static string FriendlyName_DoNotDisturb {
            get {
                return ResourceManager.GetString("FriendlyName_DoNotDisturb", resourceCulture);
            }
        }
        
        public static string FriendlyName_EmailAddress {
            get {
                return ResourceManager.GetString("FriendlyName_EmailAddress", resourceCulture);
            }
        }
        
        public static string FriendlyName_LabelId {
            get {
                return ResourceManager.GetString("FriendlyName_LabelId", resourceCulture);
            }
        }
        
        public static string FriendlyName_Password {
            get {
                return ResourceManager.GetString("FriendlyName_Password", resourceCulture);
            }
        }
        
        public static string FriendlyName_ReportSound {
            get {
                return ResourceManager.GetString("FriendlyName_ReportSound", resourceCulture);
            }
        }
        
        public static string FriendlyName_RoleId {
            get {
                return ResourceManager.GetString("FriendlyName_RoleId", resourceCulture);
            }
        }
        
        public static string FriendlyName_Username {
            get {
                return ResourceManager.GetString("FriendlyName_Username", resourceCulture);
            }
        }
        
        public static string Label_ConnectionLimit {
            get {
                return ResourceManager.GetString("Label_ConnectionLimit", resourceCulture);
            }
        }
        
        public static string Label_NotSet {
            get {
                return ResourceManager.GetString("Label_NotSet", resourceCulture);
            }
        }
        
        public static string Label_SiteName {
            get {
                return ResourceManager.GetString("Label_SiteName", resourceCulture);
            }
        }
        
        public static string Label_Test {
            get {
                return ResourceManager.GetString("Label_Test", resourceCulture);
            }
        }
        
        public static string Label_UnknownUser {
            get {
                return ResourceManager.GetString("Label_UnknownUser", resourceCulture);
            }
        }
        
        public static string Message_AlarmRequest_Allowed {
            get {
                return ResourceManager.GetString("Message_AlarmRequest_Allowed", resourceCulture);
            }
        }
        
        public static string Message_AlarmRequest_BadConnection {
            get {
                return ResourceManager.GetString("Message_AlarmRequest_BadConnection", resourceCulture);
            }
        }
        
        public static string Message_AlarmRequest_Pruned {
            get {
                return ResourceManager.GetString("Message_AlarmRequest_Pruned", resourceCulture);
            }
        }
        
        public static string Message_ConnectedSuccessfully {
            get {
                return ResourceManager.GetString("Message_ConnectedSuccessfully", resourceCulture);
            }
        }
        
        public static string Message_ConnectionDeleted {
            get {
                return ResourceManager.GetString("Message_ConnectionDeleted", resourceCulture);
            }
        }
        
        public static string Message_ConnectionTestSuccessful {
            get {
                return ResourceManager.GetString("Message_ConnectionTestSuccessful", resourceCulture);
            }
        }
        
        public static string Message_NewAlarm {
            get {
                return ResourceManager.GetString("Message_NewAlarm", resourceCulture);
            }
        }
        
        public static string Message_NewReport {
            get {
                return ResourceManager.GetString("Message_NewReport", resourceCulture);
            }
        }
        
        public static string Message_NotAuthorizedToAck {
            get {
                return ResourceManager.GetString("Message_NotAuthorizedToAck", resourceCulture);
            }
        }
        
        public static string Message_NullAckRequest {
            get {
                return ResourceManager.GetString("Message_NullAckRequest", resourceCulture);
            }
        }
        
        public static string Message_PleaseRetry {
            get {
                return ResourceManager.GetString("Message_PleaseRetry", resourceCulture);
            }
        }
        
        public static string Message_SentReportInfo {
            get {
                return ResourceManager.GetString("Message_SentReportInfo", resourceCulture);
            }
        }
        
        public static string Message_SupportContractExpired {
            get {
                return ResourceManager.GetString("Message_SupportContractExpired", resourceCulture);
            }
        }
        
        public static string Message_SupportContractExpiringOn {
            get {
                return ResourceManager.GetString("Message_SupportContractExpiringOn", resourceCulture);
            }
        }
        
        public static string Message_Testing {
            get {
                return ResourceManager.GetString("Message_Testing", resourceCulture);
            }
        }
        
        public static string Message_Timeout {
            get {
                return ResourceManager.GetString("Message_Timeout", resourceCulture);
            }
        }
        
        public static string Message_UnableToConnect {
            get {
                return ResourceManager.GetString("Message_UnableToConnect", resourceCulture);
            }
        }
        
        public static string Message_UnableToGetLabels {
            get {
                return ResourceManager.GetString("Message_UnableToGetLabels", resourceCulture);
            }
        }
        
        public static string Message_UnableToGetReport {
            get {
                return ResourceManager.GetString("Message_UnableToGetReport", resourceCulture);
            }
        }
        
        public static string Message_UnableToGetReports {
            get {
                return ResourceManager.GetString("Message_UnableToGetReports", resourceCulture);
            }
        }
        
        public static string Message_UnableToLocateUser {
            get {
                return ResourceManager.GetString("Message_UnableToLocateUser", resourceCulture);
            }
        }
        
        public static string Message_UnableToUpdateEnability {
            get {
                return ResourceManager.GetString("Message_UnableToUpdateEnability", resourceCulture);
            }
        }
        
        public static string Message_UserDisabledGateway {
            get {
                return ResourceManager.GetString("Message_UserDisabledGateway", resourceCulture);
            }
        }
        
        public static string Message_UserIsInDNDMode {
            get {
                return ResourceManager.GetString("Message_UserIsInDNDMode", resourceCulture);
            }
        }
        
        public static string ModuleInfo_ModuleFriendlyName_Mobile {
            get {
                return ResourceManager.GetString("ModuleInfo_ModuleFriendlyName_Mobile", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_Connections_Mobile_FullDescription {
            get {
                return ResourceManager.GetString("NavLink_Contact_Connections_Mobile_FullDescription", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_Connections_Mobile_FullTitle {
            get {
                return ResourceManager.GetString("NavLink_Contact_Connections_Mobile_FullTitle", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_Connections_Mobile_ShortDescription {
            get {
                return ResourceManager.GetString("NavLink_Contact_Connections_Mobile_ShortDescription", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_Connections_Mobile_ShortTitle {
            get {
                return ResourceManager.GetString("NavLink_Contact_Connections_Mobile_ShortTitle", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_Gateways_Mobile_FullDescription {
            get {
                return ResourceManager.GetString("NavLink_Contact_Gateways_Mobile_FullDescription", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_Gateways_Mobile_FullTitle {
            get {
                return ResourceManager.GetString("NavLink_Contact_Gateways_Mobile_FullTitle", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_Gateways_Mobile_ShortDescription {
            get {
                return ResourceManager.GetString("NavLink_Contact_Gateways_Mobile_ShortDescription", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_Gateways_Mobile_ShortTitle {
            get {
                return ResourceManager.GetString("NavLink_Contact_Gateways_Mobile_ShortTitle", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_ShortDescription {
            get {
                return ResourceManager.GetString("NavLink_Contact_ShortDescription", resourceCulture);
            }
        }
        
        public static string NavLink_Contact_ShortTitle {
            get {
                return ResourceManager.GetString("NavLink_Contact_ShortTitle", resourceCulture);
            }
        }
        
        public static string NavLink_HOME_FullDescription {
            get {
                return ResourceManager.GetString("NavLink_HOME_FullDescription", resourceCulture);
            }
        }
        
        public static string NavLink_HOME_FullTitle {
            get {
                return ResourceManager.GetString("NavLink_HOME_FullTitle", resourceCulture);
            }
        }
        
        public static string NavLink_HOME_ShortDescription {
            get {
                return ResourceManager.GetString("NavLink_HOME_ShortDescription", resourceCulture);
            }
        }
        
        public static string NavLink_HOME_ShortTitle {
            get {
                return ResourceManager.GetString("NavLink_HOME_ShortTitle", resourceCulture);
            }
        }
        
        public static string Warning_UnknownUserAlarmRequest {
            get {
                return ResourceManager.GetString("Warning_UnknownUserAlarmRequest", resourceCulture);
            }
        }
    }
}
