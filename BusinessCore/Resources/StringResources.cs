/*
 * Strongly typed access to the shared text resources. A single ResourceManager is created on first
 * use, and each property looks up, on every read, the resource whose key is the property's own
 * name, in the culture held by Culture.
 */
using System.Globalization;
using System.Resources;

namespace TELTATRA.BusinessCore.Resources
{
    /// <summary>
    /// The texts shared by the modules, from StringResources.resx in the culture of <see cref="Culture"/>.
    /// </summary>
    public class StringResources
    {
        /// <summary>
        /// Filled by the first read of ResourceManager and reused afterwards.
        /// </summary>
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("TELTATRA.BusinessCore.Resources.StringResources", typeof(StringResources).Assembly));

        /// <summary>
        /// When this is null, ResourceManager.GetString uses the current UI culture of the calling
        /// thread. Because each property reads it again, a change takes effect on the next lookup.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// nameof keeps the lookup key equal to the property name, so renaming a property also
        /// renames the key it reads. A key that is missing from the resources gives null.
        /// </summary>
        public static string Error_MethodNotSupportedForRemoteObjects => ResourceManager.GetString(nameof(Error_MethodNotSupportedForRemoteObjects), Culture);

        public static string Error_PropertyRequiredMsg => ResourceManager.GetString(nameof(Error_PropertyRequiredMsg), Culture);

        public static string Error_ValueMustBeUnique => ResourceManager.GetString(nameof(Error_ValueMustBeUnique), Culture);

        public static string Feature_AlarmAcknowledgement => ResourceManager.GetString(nameof(Feature_AlarmAcknowledgement), Culture);

        public static string Label_BackgroundColor => ResourceManager.GetString(nameof(Label_BackgroundColor), Culture);

        public static string Label_Contact => ResourceManager.GetString(nameof(Label_Contact), Culture);

        public static string Label_ForegroundColor => ResourceManager.GetString(nameof(Label_ForegroundColor), Culture);

        public static string Label_Name => ResourceManager.GetString(nameof(Label_Name), Culture);

        public static string Label_Password => ResourceManager.GetString(nameof(Label_Password), Culture);

        public static string Label_Schedule => ResourceManager.GetString(nameof(Label_Schedule), Culture);

        /// <summary>
        /// A format string. LicenseNotificationStrings passes the feature as {0} and the module
        /// type as {1}. The GE and Wonderware variants below take the same arguments in the same
        /// order.
        /// </summary>
        public static string Message_ModuleFeatureNotLicensed => ResourceManager.GetString(nameof(Message_ModuleFeatureNotLicensed), Culture);

        public static string Message_ModuleFeatureNotLicensedGE => ResourceManager.GetString(nameof(Message_ModuleFeatureNotLicensedGE), Culture);

        public static string Message_ModuleFeatureNotLicensedWonderware => ResourceManager.GetString(nameof(Message_ModuleFeatureNotLicensedWonderware), Culture);

        public static string Message_NotLicensed => ResourceManager.GetString(nameof(Message_NotLicensed), Culture);

        public static string Message_ObjectLimitExceeded => ResourceManager.GetString(nameof(Message_ObjectLimitExceeded), Culture);

        public static string Message_RedundancyNotLicensed => ResourceManager.GetString(nameof(Message_RedundancyNotLicensed), Culture);

        public static string NotifierLogginFormat => ResourceManager.GetString(nameof(NotifierLogginFormat), Culture);
    }
}
