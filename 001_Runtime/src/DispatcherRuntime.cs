/*
 * WCF endpoint that notifier and reporter modules call back into. Notification results go to the
 * notification router. Notification and report-push requests are passed on to the notifier and
 * reporter proxies. Renotification subscriptions are handed to the strategy instance manager after
 * the connection is resolved through the connection provider. Failed report pushes are logged.
 * Collaborators are resolved lazily from shared singletons unless assigned.
 */
using System;
using System.Collections.Generic;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.Proxies;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;

namespace TELTATRA.Dispatcher.Runtime
{
    public class DispatcherRuntime : IDispatcherRuntime
    {
        #region

        /// <summary>
        /// Filled from StrategyInstanceManager.Singleton on first read unless a value was assigned.
        /// </summary>
        private StrategyInstanceManager _strategyInstanceManager;

        public StrategyInstanceManager LocalStrategyInstanceManager
        {
            get => _strategyInstanceManager ?? (_strategyInstanceManager = StrategyInstanceManager.Singleton);
            set => _strategyInstanceManager = value;
        }

        private INotificationRouter _notificationRouter;

        public INotificationRouter NotificationRouter
        {
            get => _notificationRouter ?? (_notificationRouter = RuntimeObjects.NotificationHandlers.NotificationRouter.Singleton);
            set => _notificationRouter = value;
        }

        private IDispatcherLogger _dispatcherLogger;

        public IDispatcherLogger DispatcherLogger
        {
            get => _dispatcherLogger ?? (_dispatcherLogger = new DispatcherLogger());
            set => _dispatcherLogger = value;
        }

        public void InformNotificationResult(string notificationEventId, NotificationResult result)
        {
            Logger.LogTrace(ConfigurationKeys.System);
            NotificationRouter.ReportNotificationResult(notificationEventId, result);
        }

        public void InformNotificationRequested(string notificationEventId)
        {
            Logger.LogTrace(ConfigurationKeys.System);
            NotifierProxy.Singleton.InformNotificationRequested(notificationEventId);
        }

        /// <summary>
        /// A single alarm id is wrapped in a one-element list so both subscribe methods share one
        /// manager call.
        /// </summary>
        public void SubscribeRenotifications(Guid connectionId, string connectionType, UniqueAlarmId alarmId)
        {
            LocalStrategyInstanceManager.SubscribeRenotifications(GetConnectionInfo(connectionId, connectionType), new List<UniqueAlarmId> { alarmId });
        }

        public void SubscribeMultipleRenotifications(Guid connectionId, string connectionType, List<UniqueAlarmId> alarmIds)
        {
            LocalStrategyInstanceManager.SubscribeRenotifications(GetConnectionInfo(connectionId, connectionType), alarmIds);
        }

        /// <summary>
        /// When the provider returns null, a warning is logged and a ConfigurationInfo built only
        /// from the id and type is returned, so the subscription still goes ahead.
        /// </summary>
        private ConnectionInfo GetConnectionInfo(Guid connectionId, string connectionType)
        {
            var connectionInfo = ConnectionProvider.Singleton.GetConnectionInfo(connectionId, connectionType);
            if (connectionInfo == null)
            {
                Logger.Log(LogType.Warning, ConfigurationKeys.System, "Dispatcher was unable to load connection information from all notifier modules. A module or network may have failed. Firewalls or security settings may be preventing communication. See Dispatcher Exception log for more details.");
                return new ConnectionInfo(connectionId, connectionType);
            }
            return connectionInfo;
        }

        public void InformReportPushRequested(string reportEventId)
        {
            Logger.LogTrace(ConfigurationKeys.System);
            ReporterProxy.Singleton.InformPushReportRequested(reportEventId);
        }

        /// <summary>
        /// Only the OtherFailed outcome is logged; every other outcome is ignored.
        /// </summary>
        public void InformReportPushResult(string reportEventId, NotificationResult result)
        {
            if (result.Outcome == NotificationOutcome.OtherFailed)
            {
                Logger.Log(LogType.Warning, ConfigurationKeys.System, "Failed to Push Report: " + result.Details);
            }
        }

        public void SubscribeUpdates(Guid connectionId, string connectionType, UniqueAlarmId alarmId)
        {
        }

        public void SubscribeMultipleUpdates(Guid connectionId, string connectionType, List<UniqueAlarmId> alarmIds)
        {
        }
        #endregion
    }
}
