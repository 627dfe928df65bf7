using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Licensing;
using TELTATRA.Notifier.Mobile.Business.Resources;

namespace TELTATRA.Notifier.Mobile.Business.Licensing
{
    /// <summary>
    /// Provides the license information of the module.
    /// </summary>
    public sealed class License : LicenseBase
    {
        #region Fields

        /// <summary>
        /// Connection Limit card Code
        /// </summary>
        public const int CONNECTION_LIMIT_CODE = 3;
        /// <summary>
        /// GE module product code
        /// </summary>
        public const int GE_MODULE_PRODUCT_CODE = 24;

        /// <summary>
        /// The product code associated with the connection limit feature for GE titled licenses.
        /// </summary>
        public const int GE_CONNECTION_LIMIT_CODE = 24;

        /// <summary>
        /// WW module product code
        /// </summary>
        public const int WW_MODULE_PRODUCT_CODE = 24;

        /// <summary>
        /// The product code associated with the connection limit feature for WW titled licenses.
        /// </summary>
        public const int WW_CONNECTION_LIMIT_CODE = 24;


        /// <summary>
        /// Created once during type initialization; with the constructor private, this is the only
        /// License instance that Instance and every LicenseView ever see.
        /// </summary>
        private static readonly License _instance = new License();
        #endregion

        #region Properties

        /// <summary>
        /// Gets the instance of the license object.
        /// </summary>
        public static License Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Gets the ConnectionLimit
        /// </summary>
        public uint ConnectionLimit
        {
            get
            {
                uint result;

                // GE is tested before Galleto, so a license matching both takes the GE branch.
                // Both titled branches read the module product code plus the type-specific code,
                // passing 8.
                if (IsGELicenseType)
                {
                    result = GetFeatureMapValue(ModuleProductCode, GE_CONNECTION_LIMIT_CODE, 8);
                }
                else if (IsGalletoLicenseType)
                {
                    result = GetFeatureMapValue(ModuleProductCode, WW_CONNECTION_LIMIT_CODE, 8);
                }
                else
                {
                    // Licenses with neither title use the two-argument overload, reading the
                    // standalone connection limit card code with 0.
                    result = GetFeatureMapValue(CONNECTION_LIMIT_CODE, 0);
                }

                return result;
            }
        }

        /// <summary>
        /// (Module) Product code getter for GE titled licenses
        /// </summary>
        protected override uint GeModuleProductCode
        {
            get
            {
                return GE_MODULE_PRODUCT_CODE;
            }
        }

        /// <summary>
        /// (Module) Product code getter for WW titled licenses
        /// </summary>
        protected override uint WwModuleProductCode
        {
            get
            {
                return WW_MODULE_PRODUCT_CODE;
            }
        }

        /// <summary>
        /// Gets the DAL factory type of the module.
        /// </summary>
        protected override string DalFactoryType
        {
            get
            {
                return ModuleInfo.DalFactoryType;
            }
        }

        /// <summary>
        /// Gets the module's additional code in license
        /// </summary>
        public override Collection<uint> ModuleAdditionalCodes
        {
            get
            {
                // A new collection is built on every call, so callers that change it never affect
                // this object. Only Win911 licenses report the connection limit card.
                return this.IsWin911LicenseType
                    ? new Collection<uint> { CONNECTION_LIMIT_CODE }
                    : new Collection<uint>();
            }
        }

        /// <summary>
        /// Gets the flag indicating whether or not the module is licensed.
        /// </summary>
        public override bool IsLicensed
        {
            get
            {
                // OEM licenses depend only on their module product code; all others depend only on
                // the tier, and any tier but Enterprise or Professional is unlicensed.
                if (IsOemLicenseType)
                {
                    return IsProductCodeLicensed(ModuleProductCode);
                }
                else
                {
                    return ProductTierType == ProductTierType.Enterprise || ProductTierType == ProductTierType.Professional;
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Loads local license's messages
        /// </summary>
        public override async Task LoadLocalLicenseMessages()
        {
            // Validate Connection Limit
            if (!this.IsWin911LicenseType)
            {
                // Win911 licenses skip the connection cardinality check; the redundancy check
                // below always runs, after this one finishes.
                await EvaluateObjectCardinalityLicense(nameof(Connection.ConnectionViewCollection), Connection.ConnectionView.FriendlyName, MobileStringResources.Label_ConnectionLimit, ConnectionLimit);
            }

            await EvaluateObjectRedundancyLicense("Mobile", ModuleInfo.ModuleFriendlyName, ModuleInfo.System, ModuleInfo.PeerGroup);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        private License() : base(ModuleInfo.ModuleFriendlyName)
        {
            // Runs after the base constructor has received the module friendly name.
            Initialize();
        }

        #endregion
    }
}
