/*
 * Declares routing of a notification event to one connection, and reporting a notification's
 * result by its event id.
 */
namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Caching;
    using TELTATRA.BusinessCore;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Log;
    using TELTATRA.Dispatcher.Runtime.Helpers;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;

    public interface INotificationRouter {
        /// <summary>
        /// Returns a bool; the result callback is optional and defaults to null, so callers may
        /// route without observing the NotificationResult.
        /// </summary>
        bool Route(ConnectionInfo connectionInfo, NotificationEvent eventData, Action<NotificationResult> callback = null);
        void ReportNotificationResult(string notificationEventId, NotificationResult result);
    }
}
