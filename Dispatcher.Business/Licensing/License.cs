using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Licensing;

namespace TELTATRA.Dispatcher.Business.Licensing
{
    /// <summary>
    /// The Dispatcher's licence, asked from the licence service when first used.
    /// </summary>
    public sealed class License : LicenseBase
    {
        /// <summary>
        /// The product code of the Dispatcher in GE and Wonderware titled licences.
        /// </summary>
        public const int MODULE_PRODUCT_CODE = 20;

        /// <summary>
        /// The feature code of alarm acknowledgement.
        /// </summary>
        public const int ALARM_ACK_CODE = 5;

        private static readonly License _instance = new License();

        private License() : base(ModuleInfo.ModuleFriendlyName)
        {
            Initialize();
        }

        public static License Instance => _instance;

        /// <summary>
        /// Whether users may acknowledge alarms through the Dispatcher.
        /// </summary>
        public bool CanAckAlarms => IsLicensed && GetFeatureMapValue(ModuleProductCode, ALARM_ACK_CODE, 0) > 0;

        /// <summary>
        /// Whether the licence is titled Wonderware (named Galleto in the licence).
        /// </summary>
        public bool IsWonderwareLicenseType => IsGalletoLicenseType;

        public override bool IsLicensed =>
            IsOemLicenseType
                ? IsProductCodeLicensed(ModuleProductCode)
                : ProductTierType == ProductTierType.Enterprise || ProductTierType == ProductTierType.Professional;

        protected override uint GeModuleProductCode => MODULE_PRODUCT_CODE;

        protected override uint WwModuleProductCode => MODULE_PRODUCT_CODE;

        protected override string DalFactoryType => ModuleInfo.DalFactoryType;
    }
}
