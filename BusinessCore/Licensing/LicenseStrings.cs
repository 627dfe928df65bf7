using TELTATRA.BusinessCore.Resources;

namespace TELTATRA.BusinessCore.Licensing
{
    /// <summary>
    /// Licence messages for licences titled TELTATRA.
    /// </summary>
    public static class LicenseNotificationStrings
    {
        public static string ModuleFeatureNotLicensed(string moduleType, string feature) =>
            string.Format(StringResources.Message_ModuleFeatureNotLicensed, feature, moduleType);
    }

    /// <summary>
    /// Licence messages for licences titled GE.
    /// </summary>
    public static class GELicenseNotificationStrings
    {
        public static string ModuleFeatureNotLicensed(string moduleType, string feature) =>
            string.Format(StringResources.Message_ModuleFeatureNotLicensedGE, feature, moduleType);
    }

    /// <summary>
    /// Licence messages for licences titled Wonderware.
    /// </summary>
    public static class WonderwareLicenseStrings
    {
        public static string ModuleFeatureNotLicensed(string moduleType, string feature) =>
            string.Format(StringResources.Message_ModuleFeatureNotLicensedWonderware, feature, moduleType);
    }
}
