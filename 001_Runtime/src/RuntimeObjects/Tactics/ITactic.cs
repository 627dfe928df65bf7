/*
 * Declares a disposable tactic that is initialized, started or restarted with a synchronized alarm
 * event, stopped, and reports busy and valid states.
 */
namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics {
    using System;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Runtime.Helpers;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;

    public interface ITactic : IDisposable {
        void Start(SynchronizedAlarmEvent alarmEvent);

        /// <summary>
        /// The timeout is an int and defaults to zero when omitted.
        /// </summary>
        void Stop(int timeout = 0);
       
        void Restart(SynchronizedAlarmEvent alarmEvent);

        bool IsBusy { get; }

        bool IsValid { get; }

        void Initialize();

        NotificationFilterCondition NotificationFilterCondition { get; }

        /// <summary>
        /// Carries plain EventArgs, so listeners get no stop details from the arguments.
        /// </summary>
        event EventHandler<EventArgs> TacticStopped;
    }
}
