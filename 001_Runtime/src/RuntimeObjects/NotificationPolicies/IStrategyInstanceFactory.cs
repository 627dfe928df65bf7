/*
 * Declares a factory that builds a StrategyInstance from a notification policy id and an alarm
 * event.
 */
namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies {
    using System;
    using TELTATRA.BusinessCore;
    using TELTATRA.BusinessCore.Interfaces;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Log;
    using TELTATRA.Dispatcher.Runtime.Helpers;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

    public interface IStrategyInstanceFactory {
        /// <summary>
        /// Logger is write-only here, while the create method takes its own IDispatcherLogger.
        /// </summary>
        ILogger Logger { set; }

        StrategyInstance CreateNotificationPolicy(Guid notificationPolicyId, AlarmEvent eventData, IDispatcherLogger logger);
    }
}
