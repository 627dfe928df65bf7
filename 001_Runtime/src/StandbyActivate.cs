/*
 * Lets other modules check and switch this dispatcher between active and standby by going through
 * the shared StandbyStateManager, whose IsActive flag gates requests such as alarm
 * acknowledgements. It also reports this module's identity, built once per instance from the
 * module type, peer group and system.
 */
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.WCF;
using TELTATRA.Dispatcher.Runtime.Helpers;
using ModuleInfo = TELTATRA.Dispatcher.Business.ModuleInfo;

namespace TELTATRA.Dispatcher.Runtime
{
    public class StandbyActivate : IStandbyActivate, IModuleInfo
    {
        private readonly BusinessCore.MessageData.ModuleInfo _moduleInfo =
            new BusinessCore.MessageData.ModuleInfo(ModuleInfo.ModuleType, ModuleInfo.PeerGroup,
                ModuleInfo.System);

        public bool IsActive() => StandbyStateManager.Singleton.IsActive;

        /// <summary>
        /// When reset is requested, the manager is reset before the node is marked active, so the
        /// cleared state is in place by the time active-only requests are accepted.
        /// </summary>
        public void SetActive(bool reset)
        {
            if (reset)
            {
                StandbyStateManager.Singleton.Reset();
            }

            StandbyStateManager.Singleton.IsActive = true;
        }

        public void SetStandby() => StandbyStateManager.Singleton.IsActive = false;

        public BusinessCore.MessageData.ModuleInfo GetModuleInfo()
        {
            return _moduleInfo;
        }
    }
}
