/*
 * Names the Dispatcher module: fixed type and group constants, system and peer-group names worked
 * out by a helper on every read, a localized friendly name, and the data-access factory type.
 */
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Dispatcher.Business.Resources;

namespace TELTATRA.Dispatcher.Business
{
    /// <summary>
    /// Names the Dispatcher module.
    /// </summary>
    public static class ModuleInfo
    {
        public const string ModuleType = "Dispatcher";

        public const ModuleGroupType ModuleGroupType = BusinessCore.Enumerations.ModuleGroupType.Dispatcher;

        public static string System => ModuleInfoHelper.GetLogicalSystemName();

        public static string PeerGroup => ModuleInfoHelper.GetPeerGroupName(ModuleType);

        /// <summary>
        /// License.DalFactoryType returns this value.
        /// </summary>
        public static readonly string DalFactoryType = typeof(DataStore).FullName;

        public static string ModuleFriendlyName => DispatcherStringResources.ModuleInfo_ModuleFriendlyName;
    }
}
