/*
 * Declares one operation that notifies a connection about a notification event, given a block
 * description, escalation details, a filter condition and a renotification synchronizer.
 */
namespace TELTATRA.Dispatcher.Runtime.Helpers {
    using System;
    using TELTATRA.BusinessCore;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Log;

    public interface INotificationHelper {
        /// <summary>
        /// addNotifiedConnection is a callback taking a ConnectionInfo; the AutoResetEvent is
        /// optional and defaults to null, so callers may omit it.
        /// </summary>
        void NotifyConnection(
            NotificationEvent eventData,
            string blockDescription,
            Action<ConnectionInfo> addNotifiedConnection,
            TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers.RenotificationSynchronizer synchronizer,
            EscalationInfo escalationInfo,
            TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies.NotificationFilterCondition notificationFilter,
            System.Threading.AutoResetEvent are = null);
    }
}
