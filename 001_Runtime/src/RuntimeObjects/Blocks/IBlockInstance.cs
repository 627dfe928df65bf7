/*
 * Declares a block with a settable Guid BlockId that is executed against a notification event,
 * given tactic info, a notified-connection callback, a renotification synchronizer and a filter
 * condition.
 */
namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks {
    using System;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Log;
    using TELTATRA.Dispatcher.Runtime.Helpers;
    using TELTATRA.Dispatcher.Runtime.Proxies;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

    public interface IBlockInstance {
        /// <summary>
        /// Takes the same callback, synchronizer and filter types as
        /// INotificationHelper.NotifyConnection, and returns a string.
        /// </summary>
        string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo, Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer, NotificationFilterCondition notificationFilterCondition);
        Guid BlockId { get; set; }
    }
}
