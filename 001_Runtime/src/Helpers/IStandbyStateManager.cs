/*
 * Exposes a settable active flag, a Reset method, and events for standby-state changes and reset
 * requests.
 */
namespace TELTATRA.Dispatcher.Runtime.Helpers {
    using System;

    public interface IStandbyStateManager
    {
        event EventHandler<bool> StandbyStateChange;
        event EventHandler ResetRequested;
        bool IsActive { get; set; }
        void Reset();
    }

}
