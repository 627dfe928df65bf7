using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.ServiceBases
{
    /// <summary>
    /// The module this process runs, and whether it runs; served to whoever asks.
    /// </summary>
    public class ModuleState : IModuleState
    {
        public static ModuleInformation Information { get; private set; }

        public static ModuleInfo ModuleInfo =>
            Information == null ? null : new ModuleInfo(Information.ModuleType, Information.PeerGroup, Information.System);

        internal static bool Running { get; set; }

        /// <summary>
        /// Names the module this process runs.
        /// </summary>
        public static void Initialize(ModuleInformation information) => Information = information;

        public ModuleInfo GetModuleInfo() => ModuleInfo;

        public bool IsRunning() => Running;
    }
}
