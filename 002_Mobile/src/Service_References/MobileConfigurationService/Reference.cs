namespace TELTATRA.Notifier.Mobile.Business.MobileConfigurationService {
    
    
    /// <summary>
    ///<para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
    ///Class providing access to IConfigurationService
    ///</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ConfigurationServiceClient : System.ServiceModel.ClientBase<IConfigurationService>, IConfigurationService {
        
        public ConfigurationServiceClient() {
        }
        
        public ConfigurationServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ConfigurationServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ConfigurationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ConfigurationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetModuleInfoResponse IConfigurationService.GetModuleInfo(GetModuleInfoRequest request) {
            return base.Channel.GetModuleInfo(request);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public TELTATRA.BusinessCore.MessageData.ModuleInfo GetModuleInfo() {
            GetModuleInfoRequest inValue = new GetModuleInfoRequest();
            return ((IConfigurationService)(this)).GetModuleInfo(inValue).GetModuleInfoResult;
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetModuleInfoResponse> IConfigurationService.GetModuleInfoAsync(GetModuleInfoRequest request) {
            return base.Channel.GetModuleInfoAsync(request);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public System.Threading.Tasks.Task<GetModuleInfoResponse> GetModuleInfoAsync() {
            GetModuleInfoRequest inValue = new GetModuleInfoRequest();
            return ((IConfigurationService)(this)).GetModuleInfoAsync(inValue);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public void UpdateGateway(string oldGatewayName, string newGatewayName) {
            base.Channel.UpdateGateway(oldGatewayName, newGatewayName);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public System.Threading.Tasks.Task UpdateGatewayAsync(string oldGatewayName, string newGatewayName) {
            return base.Channel.UpdateGatewayAsync(oldGatewayName, newGatewayName);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public void UpdateCloudRoute(System.Guid connectionId) {
            base.Channel.UpdateCloudRoute(connectionId);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public System.Threading.Tasks.Task UpdateCloudRouteAsync(System.Guid connectionId) {
            return base.Channel.UpdateCloudRouteAsync(connectionId);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public void DeleteCloudRoute(System.Guid connectionId, string emailAddress) {
            base.Channel.DeleteCloudRoute(connectionId, emailAddress);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public System.Threading.Tasks.Task DeleteCloudRouteAsync(System.Guid connectionId, string emailAddress) {
            return base.Channel.DeleteCloudRouteAsync(connectionId, emailAddress);
        }

        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public TELTATRA.BusinessCore.MessageData.GenericResult TestGatewayCredentials(string username, string password, bool isHubUsed, string hostName, int port) {
            return base.Channel.TestGatewayCredentials(username, password, isHubUsed, hostName, port);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> TestGatewayCredentialsAsync(string username, string password, bool isHubUsed, string hostName, int port) {
            return base.Channel.TestGatewayCredentialsAsync(username, password, isHubUsed, hostName, port);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public TELTATRA.BusinessCore.MessageData.GenericResult ResendInvitation(string email) {
            return base.Channel.ResendInvitation(email);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> ResendInvitationAsync(string email) {
            return base.Channel.ResendInvitationAsync(email);
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public string GetCloudHost() {
            return base.Channel.GetCloudHost();
        }
        
        /// <summary>
        /// <para>Namespace: TELTATRA.BusinessCore.Interfaces</para>
        /// </summary>
        public System.Threading.Tasks.Task<string> GetCloudHostAsync() {
            return base.Channel.GetCloudHostAsync();
        }
    }
}

namespace TELTATRA.Notifier.Mobile.Business.MobileConfigurationService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetModuleInfo", WrapperNamespace="TELTATRA.BusinessCore.Interfaces", IsWrapped=true)]
    public class GetModuleInfoRequest
    {
        
        public GetModuleInfoRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetModuleInfoResponse", WrapperNamespace="TELTATRA.BusinessCore.Interfaces", IsWrapped=true)]
    public class GetModuleInfoResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="TELTATRA.BusinessCore.Interfaces", Order=0)]
        public TELTATRA.BusinessCore.MessageData.ModuleInfo GetModuleInfoResult;
        
        public GetModuleInfoResponse() {
        }
        
        public GetModuleInfoResponse(TELTATRA.BusinessCore.MessageData.ModuleInfo GetModuleInfoResult) {
            this.GetModuleInfoResult = GetModuleInfoResult;
        }
    }
}
