/*
 * Decides whether an alarm notification should go to one connection and sends it through the
 * notification router, either once without waiting or in a retry loop that waits for each result.
 * NotifyConnection filters first: voice connections can be skipped for acked or inactive alarms,
 * and any connection is skipped unless the alarm's active/acked state matches an enabled filter
 * flag. Every path reports the connection through addNotifiedConnection before it can return, so
 * the caller's queue of remaining connections shrinks even when nothing is sent. Sending rewrites
 * eventData's block identifier with an attempt suffix, and the synchronous path shares
 * _isNotificationSuccessful and _lock with the router callback that signals the AutoResetEvent the
 * loop waits on.
 */
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
using System;
using System.Threading;

namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    public class NotificationHelper : INotificationHelper
    {
        /// <summary>
        /// Guards _isNotificationSuccessful between the router's result callback and the waiting
        /// loop in NotifyConnectionSync.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Outcome of the latest callback that passed the attempt check; read only after the wait
        /// returns without timing out.
        /// </summary>
        private bool _isNotificationSuccessful;

        private INotificationRouter _notificationRouter;
        /// <summary>
        /// Falls back to the router singleton on first read when nothing was assigned; the getter
        /// is private, so the value is only used inside this class.
        /// </summary>
        public INotificationRouter NotificationRouter
        {
            private get { return _notificationRouter ?? (_notificationRouter = RuntimeObjects.NotificationHandlers.NotificationRouter.Singleton); }
            set { _notificationRouter = value; }
        }

        private ISleeper _sleeper;
        /// <summary>
        /// Created on first read unless set; used only for the pause between synchronous retries.
        /// </summary>
        public ISleeper Sleeper
        {
            private get { return _sleeper ?? (_sleeper = new Sleeper()); }
            set { _sleeper = value; }
        }

        private ILogger _logger;
        /// <summary>
        /// Created on first read unless set, the same way as the other dependencies here.
        /// </summary>
        public ILogger Logger
        {
            private get { return _logger ?? (_logger = new RuntimeLogger()); }
            set { _logger = value; }
        }

        private IDispatcherLogger _dispatcherLogger;
        public IDispatcherLogger DispatcherLogger
        {
            private get { return _dispatcherLogger ?? (_dispatcherLogger = new DispatcherLogger()); }
            set { _dispatcherLogger = value; }
        }

        /// <summary>
        /// Dispatches notifications according to given ConnectionInfo, EscalationInfo and NotificationFilterCondition.
        /// </summary>
        /// <remarks>
        /// In each notification, a delegate is given for further use. The delegate is the response the implementer can use to respond with. 
        /// </remarks>
        /// <param name="eventData">The appropriate event data that should be relayed to the notifiers.</param>
        /// <param name="blockDescription">Short description of the block being dispatched.</param>
        /// <param name="addNotifiedConnection">Result delegate.</param>
        /// <param name="synchronizer"></param>
        /// <param name="escalationInfo">Object contains: <see cref="EscalationInfo.ConnectionInfo"/>, <see cref="EscalationInfo.CancellationToken"/>, <see cref="EscalationInfo.IsSynchronous"/>, <see cref="EscalationInfo.NumRetries"/>, <see cref="EscalationInfo.TimeOut"/> and <see cref="EscalationInfo.DelayBetweenRetries"/></param>
        /// <param name="notificationFilter">Verifies if the alarm is suppressed, or is acknowledged, or the event is still active</param>
        /// <param name="are">Used to wait for notify connection result from notifier. Null by default and is only used for testing.</param>
        public void NotifyConnection(NotificationEvent eventData, string blockDescription, Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer, EscalationInfo escalationInfo, NotificationFilterCondition notificationFilter, AutoResetEvent are = null)
        {
            // Voice suppression is checked before the general state filter and logs its own
            // reason, which is why only the filter path calls LogInformation here.
            if (ShouldSuppressVoiceNotification(eventData, blockDescription, escalationInfo, notificationFilter))
            {
                addNotifiedConnection(escalationInfo.ConnectionInfo); // ensures that this is removed from the queue of remaining connections.
                return;
            }

            if (!ShouldProcessNotification(eventData, notificationFilter))
            {
                addNotifiedConnection(escalationInfo.ConnectionInfo); // ensures that this is removed from the queue of remaining connections.
                LogInformation(eventData, blockDescription, escalationInfo.ConnectionInfo);
                return;
            }

            // Synchronous escalation waits for each result and can retry; asynchronous dispatch
            // sends once and returns.
            if (escalationInfo.IsSynchronous)
            {
                NotifyConnectionSync(eventData, blockDescription, addNotifiedConnection, synchronizer, escalationInfo, are);
            }
            else
            {
                NotifyConnectionAsync(eventData, blockDescription, escalationInfo, addNotifiedConnection);
            }
        }

        private bool ShouldSuppressVoiceNotification(NotificationEvent eventData, string blockDescription, EscalationInfo escalationInfo, NotificationFilterCondition notificationFilter)
        {
            // Only connections whose type equals "Voice" exactly (ordinal, case-sensitive) are
            // subject to these two policy switches; every other type returns false.
            if (escalationInfo.ConnectionInfo.ConnectionType == "Voice")
            {
                // Acked is tested before inactive, so an event that is both acked and inactive is
                // logged with the acked reason.
                if (!notificationFilter.NotifyVoiceForAckedEvents && eventData.AlarmEvent.State.IsAcked)
                {
                    LogInformation(eventData, blockDescription, escalationInfo.ConnectionInfo);
                    Logger.Log(LogType.Trace, LogCategory.EventMessage, "Skipping Voice notifications of Acked events based on notification policy setting for suppressed voice notifications.");
                    return true;
                }
                if (!notificationFilter.NotifyVoiceForInactiveEvents && !eventData.AlarmEvent.State.IsActive)
                {
                    LogInformation(eventData, blockDescription, escalationInfo.ConnectionInfo);
                    Logger.Log(LogType.Trace, LogCategory.EventMessage, "Skipping Voice notifications of Inactive events based on notification policy setting for suppressed voice notifications.");
                    return true;
                }
            }
            return false;
        }

        private bool ShouldProcessNotification(NotificationEvent eventData, NotificationFilterCondition notificationFilter)
        {
            // IsActive and IsAcked select one state combination, so at most one of the four flags
            // can be true; e.g. an active, unacked alarm passes only when ActiveUnack is enabled.
            bool activeAcked = eventData.AlarmEvent.State.IsActive && eventData.AlarmEvent.State.IsAcked && notificationFilter.ActiveAck;
            bool inactiveAcked = !eventData.AlarmEvent.State.IsActive && eventData.AlarmEvent.State.IsAcked && notificationFilter.InactiveAck;
            bool activeUnacked = eventData.AlarmEvent.State.IsActive && !eventData.AlarmEvent.State.IsAcked && notificationFilter.ActiveUnack;
            bool inactiveUnacked = !eventData.AlarmEvent.State.IsActive && !eventData.AlarmEvent.State.IsAcked && notificationFilter.InactiveUnack;

            Logger.Log(LogType.Trace, string.Format("ActiveAck: {0}. InactiveAck: {1}. ActiveUnacked: {2}. InactiveUnacked: {3}. NotifySuppressed: {4}. IsSuppressed Event: {5}", activeAcked, inactiveAcked, activeUnacked, inactiveUnacked, notificationFilter.NotifySuppressedEvents, eventData.AlarmEvent.State.IsSuppressed));
            // When suppressed events are allowed, the state flags alone decide; otherwise a
            // suppressed alarm is dropped even if its state flag is enabled.
            if (notificationFilter.NotifySuppressedEvents)
            {
                return activeAcked || inactiveAcked || activeUnacked || inactiveUnacked;
            }
            return !(eventData.AlarmEvent.State.IsSuppressed) && (activeAcked || inactiveAcked || activeUnacked || inactiveUnacked);
        }

        private void LogInformation(NotificationEvent eventData, string blockDescription, ConnectionInfo connectionInfo)
        {
            // Builds the connection text from a resource format string; the trace entry and the
            // tactic event below use different wording.
            string connectionDetailsString = string.Format(DispatcherStringResources.Message_EventLogConnectionDisplay, connectionInfo.ConnectionName, connectionInfo.ConnectionString);

            Logger.Log(LogType.Trace, LogCategory.EventMessage, $"Skipping notification for alarm name: {eventData.AlarmEvent.Alarm.Name} with alarmlifetimeId of {eventData.AlarmEvent.AlarmLifetimeId} to {connectionDetailsString} based on Send Notification settings.");

            string message = blockDescription + DispatcherStringResources.WhiteCharacter_Space + $"Skipping notification for {connectionInfo.ConnectionType} connection {connectionInfo.ConnectionName} ({connectionInfo.ConnectionString}) <{connectionInfo.ConnectionId}> based on Send Notification settings.";
            // Records the skip as a warning tactic event for this alarm.
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, message, CentralLogCategory.WarningMsg);
        }

        private void NotifyConnectionAsync(NotificationEvent eventData, string blockDescription, EscalationInfo escalationInfo, Action<ConnectionInfo> addNotifiedConnection)
        {
            // Reported before the cancellation check, so a cancelled request still counts this
            // connection as handled.
            addNotifiedConnection(escalationInfo.ConnectionInfo); // ensures that this is removed from the queue of remaining connections.
            escalationInfo.NumRetries = 0; // This ensures only a single call to Relay().

            var unmodifiedBlockIdentifier = eventData.StrategyInfo.BlockIdentifier; // Preserve original block identifier.
            if (escalationInfo.CancellationToken.IsCancellationRequested) return;

            try
            {
                // The suffix here is always 1 because there are no retries; eventData keeps this
                // changed identifier after the call.
                eventData.StrategyInfo.BlockIdentifier = $"{unmodifiedBlockIdentifier}*1";
                // A null result callback means no outcome is awaited; a false return only skips
                // the dispatch log.
                if (NotificationRouter.Route(escalationInfo.ConnectionInfo, eventData, null))
                {
                    LogDispatchingNotification(eventData, blockDescription, escalationInfo);
                }
            }
            catch (Exception ex)
            {
                // Routing errors are logged both locally and as an error tactic event and are not
                // rethrown.
                Logger.LogException(ex, ErrorCategory.ApplicationError);
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, blockDescription + "  " + ex, CentralLogCategory.ErrorMsg);
            }
        }

        private void NotifyConnectionSync(NotificationEvent eventData,
                                   string blockDescription,
                                   Action<ConnectionInfo> addNotifiedConnection,
                                   RenotificationSynchronizer synchronizer,
                                   EscalationInfo escalationInfo,
                                   AutoResetEvent are = null)
        {
            // The event starts unsignalled, so WaitOne blocks until a callback sets it or the
            // timeout elapses.
            if (are == null) are = new AutoResetEvent(false);

            // Runs when the router reports a result; any outcome except FailedTryAgain counts as
            // success, so only FailedTryAgain leads to another attempt.
            Action<NotificationResult> notificationComplete = delegate (NotificationResult result)
            {
                lock (_lock)
                {
                    _isNotificationSuccessful = result.Outcome != NotificationOutcome.FailedTryAgain;
                    if (escalationInfo.IsSynchronous)
                    {
                        are.Set();
                    }
                }
            };

            addNotifiedConnection(escalationInfo.ConnectionInfo); // ensures that this is removed from the queue of remaining connections.

            var unmodifiedBlockIdentifier = eventData.StrategyInfo.BlockIdentifier; // Preserve original block identifier.
            // Attempt counter starting at 1; it is also the suffix of the block identifier.
            var index = 1;

            // Runs up to NumRetries + 1 attempts; e.g. NumRetries = 2 gives identifiers X*1, X*2,
            // X*3. Cancellation is checked here between attempts, not during the wait on the
            // event.
            while (index <= escalationInfo.NumRetries + 1 && !escalationInfo.CancellationToken.IsCancellationRequested)
            {
                try
                {
                    eventData.Id = Guid.NewGuid(); // This have to be done in a synchronous way in order to avoid trigerring long 25 secs action by NotifyAll threads. This is caused by the HaveBeenBooted flag being turned off by Notifier.
                    eventData.StrategyInfo.BlockIdentifier = $"{unmodifiedBlockIdentifier}*{index}";
                    var attempt = index; // a late result of an earlier attempt does not end the wait of this one
                    // The lambda captures index itself rather than a copy, so a result arriving
                    // after the loop has moved on compares against the newer index and is dropped.
                    if (NotificationRouter.Route(escalationInfo.ConnectionInfo, eventData, result => { if (attempt == index) notificationComplete(result); }))
                    {
                        LogDispatchingNotification(eventData, blockDescription, escalationInfo);

                        if (!escalationInfo.IsSynchronous) return;

                        try
                        {
                            // The worker count is lowered for the wait and the delay and restored
                            // in finally, even when success returns from inside the lock.
                            synchronizer.RemoveWorker();
                            // WaitOne returns false when TimeOut elapses without a signal.
                            bool timedOut = !are.WaitOne(escalationInfo.TimeOut);
                            lock (_lock)
                            {
                                // A timeout falls through to the failure path below, so both
                                // warnings are logged and it is retried like a reported failure.
                                if (timedOut)
                                {
                                    Logger.Log(LogType.Warning, LogCategory.EventMessage, blockDescription + " Notification result not received within specified timeout.");
                                }
                                else if (_isNotificationSuccessful)
                                {
                                    // Success ends the whole loop; finally still restores the
                                    // worker count.
                                    return;
                                }
                            }

                            Logger.Log(LogType.Warning, LogCategory.EventMessage, blockDescription + " Notifier reported that notification failed");
                            // No pause after the last attempt: with NumRetries = 2, delays follow
                            // attempts 1 and 2 only; a zero delay skips the delay logging too.
                            if ((escalationInfo.DelayBetweenRetries > TimeSpan.Zero) && (index <= escalationInfo.NumRetries))
                            {
                                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                                                                                eventData.StrategyInfo.TacticName,
                                                                                string.Format(DispatcherStringResources.BasicTacticInstance_Log_DelayBetween, escalationInfo.DelayBetweenRetries));
                                // The default Sleeper returns early on cancellation, and the loop
                                // condition then stops further attempts.
                                Sleeper.Sleep(escalationInfo.DelayBetweenRetries, escalationInfo.CancellationToken);
                                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                                                                                eventData.StrategyInfo.TacticName,
                                                                                string.Format(DispatcherStringResources.BasicTacticInstance_Log_DelayBetween_End, escalationInfo.DelayBetweenRetries));
                            }
                        }
                        finally
                        {
                            //Now we expect the result to be received for the next retry
                            //So increment
                            synchronizer.AddWorker();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception in one attempt is logged and the loop moves on to the next
                    // attempt rather than aborting.
                    Logger.LogException(ex, ErrorCategory.ApplicationError);
                    DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, blockDescription + "  " + ex, CentralLogCategory.ErrorMsg);
                }
                // Also reached when Route returns false, so a refused dispatch moves straight to
                // the next attempt with no wait or delay.
                index++;
            }
        }

        private void LogDispatchingNotification(NotificationEvent eventData, string blockDescription, EscalationInfo escalationInfo)
        {
            // The same message goes to the trace log and the tactic event log.
            string message = blockDescription + DispatcherStringResources.WhiteCharacter_Space +
                         string.Format(DispatcherStringResources.Message_NotificationDispatched, escalationInfo.ConnectionInfo.ConnectionId, escalationInfo.ConnectionInfo.ConnectionName, escalationInfo.ConnectionInfo.ConnectionString, escalationInfo.ConnectionInfo.ConnectionType);
            Logger.Log(LogType.Trace, LogCategory.EventMessage, message);

            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, message);
        }
    }
}
