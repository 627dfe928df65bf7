using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.ServiceBases;

namespace TELTATRA.BusinessCore.WCF
{
    /// <summary>
    /// Answers what this module is.
    /// </summary>
    public class ModuleInformationService : IModuleInfo
    {
        public ModuleInfo GetModuleInfo() => ModuleState.ModuleInfo;
    }

    /// <summary>
    /// The module's data portal host; it answers what this module is.
    /// </summary>
    public class WcfPortal : ModuleInformationService
    {
    }

    /// <summary>
    /// The host of the module's configuration views; it answers what this module is.
    /// </summary>
    public class GuiHostService : ModuleInformationService
    {
    }
}
