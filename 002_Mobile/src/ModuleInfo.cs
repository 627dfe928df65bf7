/*
 * Holds the Mobile module's identity values: a fixed module type and group, a system name and a
 * peer group name that are fetched from ModuleInfoHelper on every read, a type name for a
 * data-access factory, and a friendly name read from string resources.
 */
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Notifier.Mobile.Business.Resources;

namespace TELTATRA.Notifier.Mobile.Business
{
    public static class ModuleInfo
    {
        #region Constants
        public const string ModuleType = "Mobile";
        public const ModuleGroupType ModuleGroupType = BusinessCore.Enumerations.ModuleGroupType.Mobile;

        public static string System
        {
            get { return ModuleInfoHelper.GetLogicalSystemName(); }
        }

        public static string PeerGroup
        {
            // The peer group is looked up by passing the module type constant.
            get { return ModuleInfoHelper.GetPeerGroupName(ModuleType); }
        }
        #endregion

        /// <summary>
        /// The string has the assembly-qualified form "type, assembly".
        /// </summary>
        public static readonly string DalFactoryType = "TELTATRA.Notifier.Mobile.DataAccess.EF.DalFactory,TELTATRA.Notifier.Mobile.DataAccess.EF";

        public static readonly string ModuleFriendlyName =
            MobileStringResources.ModuleInfo_ModuleFriendlyName_Mobile;

    }
}
