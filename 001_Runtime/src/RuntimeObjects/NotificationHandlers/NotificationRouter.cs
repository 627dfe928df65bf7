/*
 * Hands notification requests to the notifier on thread-pool threads and later matches the results
 * the notifier reports back to the caller's callback. Route copies the event, drops a voice
 * re-dial case and any request made while in standby, then queues work that records an Info entry
 * keyed by the notification event id in a shared dictionary before calling NotifierProxy.
 * ReportNotificationResult removes that entry under the same lock, logs success or failure, and
 * invokes the stored callback. Because the entry is stored before the send, a result that arrives
 * quickly still finds it. One instance is exposed through Singleton.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Threading;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Log;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Runtime.Proxies;
using TELTATRA.Dispatcher.Runtime.Helpers;
#endregion

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers
{
    internal class NotificationRouter : INotificationRouter
    {
        /// <summary>
        /// Static and lazily created on first access, so one logger is shared by every use of the
        /// router unless it is replaced through the setter.
        /// </summary>
        private static IDispatcherLogger _dispatcherLogger;

        public static NotificationRouter Singleton { get { return _serviceInstance; } }
        private static readonly NotificationRouter _serviceInstance = new NotificationRouter();
        private NotificationRouter() { }

        /// <summary>
        /// Entries live from the moment work is queued until the result is reported or the send
        /// throws; all access goes through _outstandingNotificationsLock.
        /// </summary>
        private readonly Dictionary<string, Info> _outstandingNotifications = new Dictionary<string, Info>();
        private readonly object _outstandingNotificationsLock = new object();

        public static IDispatcherLogger DispatcherLogger
        {
            get
            {
                return _dispatcherLogger ?? (_dispatcherLogger = new DispatcherLogger());
            }
            set
            {
                _dispatcherLogger = value;
            }
        }

        /// <summary>
        /// Holds just what is needed to log and answer a result after the event itself is no longer
        /// available.
        /// </summary>
        private class Info
        {
            public UniqueAlarmId Id { get; set; }
            public ConnectionInfo ConnectionInfo { get; set; }
            public string BlockIdentifier { get; set; }
            public string TacticName { get; set; }
            public Action<NotificationResult> Callback { get; set; }
        }

        /// <summary>
        /// Returns true only when the work item was queued; it returns false for null arguments, a
        /// failed copy, a voice connection matching the acknowledger, or standby. The callback is
        /// optional.
        /// </summary>
        public bool Route(ConnectionInfo connectionInfo, NotificationEvent eventData, Action<NotificationResult> callback = null)
        {
            Logger.LogTrace();
            if (connectionInfo == null || eventData == null)
                return false;

            //Clone the notification event to prevent multi-theaded interaction issues.
            var eventDataCopy = eventData.Clone() as NotificationEvent;
            // Clone returning something other than a NotificationEvent makes the cast yield null;
            // the original event then supplies the ids for logging.
            if (eventDataCopy == null)
            {
                Logger.Log(@"Unable to create copy of notification event. Notification will not take place!", LogType.Error);
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, DispatcherStringResources.Error_LocalEventDataCopy, LogType.Information);
                return false;
            }

            /* Check to see if this renotification is a result of this tactic
               notify block on a voice connection - and is a result of this 
               voice notifier calling into the ack api. Don't notify if there is 
               a comment already that references this voice connection as well. */
            if (eventDataCopy.AlarmEvent.State.IsAcked
                && eventDataCopy.AlarmEvent.Changes.ChangeAcked
                && connectionInfo.ConnectionType == "Voice")
            {
                // The connection's display string is compared with the ack actor and searched for
                // in the comment; if either matches, Route returns false and this connection is
                // not notified.
                var notifierDisplayString = string.Format(TELTATRA.BusinessCore.Resources.StringResources.NotifierLogginFormat,connectionInfo.ConnectionName,connectionInfo.ConnectionType);

                Logger.Log("Checking for Voice Actor match between '" + notifierDisplayString + "' and '" + eventDataCopy.AlarmEvent.Actor + "' with comment '" + eventDataCopy.AlarmEvent.Comment + "'", LogType.Debug);
                //this is here to fix issue of when a user is on the voice call when a voice notify block fires, then presses 2 to ack, we shouldn't then redial the same voice call.
                if (eventDataCopy.AlarmEvent.Actor == notifierDisplayString || (!string.IsNullOrEmpty(eventDataCopy.AlarmEvent.Comment) && eventDataCopy.AlarmEvent.Comment.Contains(notifierDisplayString)))
                    return false;  // We should not notify on this connection when the user that acknowledged the alarm is in fact this same voice connection.
            }

            // In standby nothing is queued; the skipped notification is only logged, and false
            // tells the caller that no work was started.
            if (!StandbyStateManager.Singleton.IsActive)
            {
                PerformStandbyLogging(connectionInfo, eventDataCopy);
                return false;
            }
            //Kick off notification in separate thread.
            // ReSharper disable once ImplicitlyCapturedClosure
            return ThreadPool.QueueUserWorkItem(new WaitCallback((state) =>
                    {
                        // The state argument is the copy passed to QueueUserWorkItem, so this
                        // check only guards the cast.
                        var notificationEvent = state as NotificationEvent;
                        if (notificationEvent == null)
                        {
                            Logger.Log(@"Unable to create copy of notification event. Notification will not take place!", LogType.Error);
                            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                                                            eventData.StrategyInfo.TacticName,
                                                            DispatcherStringResources.Error_LocalEventDataCopy, LogType.Information);
                            return;
                        }

                        Logger.Log("Generated notificationEventId " + notificationEvent.Id + " for:" + Environment.NewLine + notificationEvent.Serialize());
                        //Store the callback for when the result comes back from the notifier.
                        var info = new Info
                        {
                            Id = notificationEvent?.AlarmEvent?.UniqueAlarmId,
                            ConnectionInfo = connectionInfo,
                            BlockIdentifier = notificationEvent?.StrategyInfo?.BlockIdentifier,
                            TacticName = notificationEvent?.StrategyInfo?.TacticName,
                            Callback = callback
                        };
                        try
                        {
                            // The entry is added before PerformNotification so that a result
                            // reported straight away can be matched; if an entry already exists
                            // for this id, the earlier Info and its callback are kept.
                            lock (_outstandingNotificationsLock)
                            {
                                if (!_outstandingNotifications.ContainsKey(notificationEvent.Id.ToString()))
                                    _outstandingNotifications.Add(notificationEvent.Id.ToString(), info);
                            }
                            //Send notification request.
                            NotifierProxy.Singleton.PerformNotification(connectionInfo, notificationEvent);
                        }
                        catch (Exception ex)
                        {
                            ex.LogException();
                            // If the send throws, the entry is dropped so no later report can
                            // match it, and the callback immediately receives a Failed result that
                            // contains the exception text.
                            lock (_outstandingNotificationsLock)
                                _outstandingNotifications.Remove(notificationEvent.Id.ToString());
                            // Uses the original event for the alarm id and tactic name that are
                            // logged.
                            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, ex.Message, LogType.Information);
                            info?.Callback?.Invoke(new NotificationResult
                            {
                                Details = ex.ToString(),
                                Outcome = NotificationOutcome.Failed
                            });
                        }
                    }), eventDataCopy);
        }

        /// <summary>
        /// A null result or an unknown id is ignored; because the entry is removed on the first
        /// report, a second report for the same id does nothing.
        /// </summary>
        public void ReportNotificationResult(string notificationEventId, NotificationResult result)
        {
            if (result == null)
                return;
            Info info;
            lock (_outstandingNotificationsLock)
            {
                if (_outstandingNotifications.TryGetValue(notificationEventId, out info))
                    _outstandingNotifications.Remove(notificationEventId);
            }
            // TryGetValue leaves info null when the id is not found.
            if (info == null)
                return;

            LogNotificationResult(notificationEventId, result, info);
            info.Callback?.Invoke(result);
        }

        #region Helpers

        /// <summary>
        /// Records a skipped notification in the trace log, the tactic log and the notification
        /// log, each with the standby message.
        /// </summary>
        private static void PerformStandbyLogging(ConnectionInfo connectionInfo, NotificationEvent eventData)
        {
            var connectionString = string.Format(DispatcherStringResources.Message_EventLogConnectionDisplay, connectionInfo.ConnectionName, connectionInfo.ConnectionString);
            var tacticLogMessage = string.Format(DispatcherStringResources.Message_StandbyPreventsNotificationBlockNotify, eventData.StrategyInfo.BlockIdentifier, connectionInfo.ConnectionType, connectionInfo.ConnectionName, connectionInfo.ConnectionString, connectionInfo.ConnectionId);
            Logger.Log(tacticLogMessage, LogType.Debug);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, tacticLogMessage, LogType.Information);
            DispatcherLogger.LogNotification(DispatcherStringResources.Message_NotificationStandby,
                                                   eventData.AlarmEvent.UniqueAlarmId,
                                                   eventData.Id.ToString(),
                                                   eventData.StrategyInfo.BlockIdentifier,
                                                   connectionInfo.ConnectionType,
                                                   connectionInfo.ConnectionId,
                                                   connectionString,
                                                   eventData.StrategyInfo.TacticName);
        }

        private static void LogNotificationResult(string notificationEventId, NotificationResult result, Info info)
        {
            Logger.Log($@"Reporting NotificationResult for AlarmID [{info.Id.AlarmLifetimeId}]{Environment.NewLine}Result: {result.Outcome}{Environment.NewLine}Error: {result.Details}", LogType.Debug);
            var connectionString = string.Format(DispatcherStringResources.Message_EventLogConnectionDisplay, info.ConnectionInfo.ConnectionName, info.ConnectionInfo.ConnectionString);
            // Any outcome other than Failed is logged as a success.
            if (result.Outcome != NotificationOutcome.Failed)
            {
                DispatcherLogger.LogNotification(DispatcherStringResources.Message_NotificationSuccess, info.Id,
                                                       notificationEventId, info.BlockIdentifier,
                                                       info.ConnectionInfo.ConnectionType,
                                                       info.ConnectionInfo.ConnectionId,
                                                       connectionString, info.TacticName);
            }
            else
            {
                var errorMessage = string.Format(DispatcherStringResources.Error_NotifierReportedNotificationFailure,
                                                 info.ConnectionInfo.ConnectionType, result.Details);
                // ReSharper disable once InconsistentNaming
                DispatcherLogger.LogNotificationError(DispatcherStringResources.Message_NotificationFailed, info.Id,
                                                             notificationEventId, info.BlockIdentifier,
                                                             info.ConnectionInfo.ConnectionType, info.ConnectionInfo.ConnectionId,
                                                             connectionString, errorMessage, info.TacticName);
            }
        }

        #endregion
    }
}
