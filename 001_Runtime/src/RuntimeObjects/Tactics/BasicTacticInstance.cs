/*
 * Runs a basic tactic's callout list for one alarm. After an optional initial delay, it walks the
 * configured callout entries in Order and notifies each connection that resolves and is on duty.
 * The whole pass is repeated Repeats more times, with RepeatDelay between passes. Start and
 * StartAsync run this work on a thread-pool task. Stop cancels the shared CancellationTokenSource,
 * while Restart replaces the source and runs the notification again on the caller's thread. The
 * notification worker catches exceptions and then raises TacticStopped. Helpers for sleeping,
 * notifying, schedules and logging are created lazily and can be replaced through their
 * properties.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.BasicTactic;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics
{
    public class BasicTacticInstance : ITactic, IDisposable
    {
        /// <summary>
        /// This event is raised when this basic tactic completes it's notification process.
        /// </summary>
        public event EventHandler<EventArgs> TacticStopped = delegate (object sender, EventArgs args) { };


        /// <summary>
        /// Stores the configuration and callbacks and creates the first token source. _strategyInfo
        /// carries the strategy and tactic names into every NotificationEvent built in Notify.
        /// </summary>
        public BasicTacticInstance(IBasicTactic configuration, string strategyName,
            Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer,
            NotificationFilterCondition notificationFilterCondition)
        {
            _configuration = configuration;
            _addNotifiedConnection = addNotifiedConnection;
            _synchronizer = synchronizer;

            _cancellationTokenSource = new CancellationTokenSource();
            _strategyInfo = new StrategyInfo()
            {
                StrategyName = strategyName,
                TacticName = _configuration.Name
            };

            NotificationFilterCondition = notificationFilterCondition;
        }

        /// <summary>
        /// Builds the list of connections to notify per the Basic Tactic and initiates the notification process.
        /// </summary>
        /// <param name="alarmEvent">The alarm event that summonsed the tactic.</param>
        public async void StartAsync(SynchronizedAlarmEvent alarmEvent)
        {
            // Because the method is async void, the caller cannot await it. Completion is
            // signalled only through TacticStopped.
            await Task.Run(() => DoStart(alarmEvent));
        }

        public void Start(SynchronizedAlarmEvent alarmEvent)
        {
            // The task is not returned, so callers learn that the run has finished only through
            // TacticStopped.
            Task.Run(() => DoStart(alarmEvent));
        }
        
        /// <summary>
        /// Halts notification for this tactic instance.
        /// </summary>
        public void Stop(int timeout = 0)
        {
            // Cancellation is only requested here. The worker stops when it next checks the token
            // or when a Sleeper wait observes it.
            lock (_propLock)
            {
                _cancellationTokenSource.Cancel();
            }
        }

        public void Restart(SynchronizedAlarmEvent alarmEvent)
        {
            // Monitor locks are reentrant, so calling Stop inside this lock does not deadlock. The
            // swap happens under the lock so Stop never sees a half-replaced source.
            lock (_propLock)
            {
                // Cancel current tactic and build anew token source.
                Stop(0);
                // The new token is read after the lock is released. Notify then runs synchronously
                // on the caller's thread without the initial delay, while the earlier run exits on
                // its own, now cancelled, token.
                _cancellationTokenSource = new CancellationTokenSource();
            }

            //Restart the tactic.
            Notify(alarmEvent, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// These are fixed: IsBusy and IsValid always report true and Initialize does nothing, so
        /// callers get no state from them.
        /// </summary>
        public bool IsBusy => true;
        public bool IsValid => true;
        public void Initialize() { }


        /// <summary>
        /// Default helpers are created on first read. A replacement must be assigned before Start
        /// for the run to use it.
        /// </summary>
        public ISleeper Sleeper
        {
            get
            {
                return _sleeper ?? (_sleeper = new Sleeper());
            }
            set
            {
                _sleeper = value;
            }
        }

        public INotificationHelper NotificationHelper
        {
            get
            {
                return _notificationHelper ?? (_notificationHelper = new NotificationHelper());
            }
            set
            {
                _notificationHelper = value;
            }
        }
        public IScheduleHelper ScheduleHelper
        {
            get
            {
                return _scheduleHelper ?? (_scheduleHelper = new ScheduleHelper());
            }
            set
            {
                _scheduleHelper = value;
            }
        }

        public IDispatcherLogger DispatcherLogger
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
        /// Set once in the constructor and passed along with every connection notification.
        /// </summary>
        public NotificationFilterCondition NotificationFilterCondition { get; }


        /// <summary>
        /// Guards cancellation and replacement of _cancellationTokenSource in Stop and Restart.
        /// </summary>
        private readonly object _propLock = new object();
        private CancellationTokenSource _cancellationTokenSource;
        private readonly IBasicTactic _configuration;
        private readonly StrategyInfo _strategyInfo;
        /// <summary>
        /// Not used here directly; handed to NotificationHelper.NotifyConnection for each notified
        /// connection.
        /// </summary>
        private readonly Action<ConnectionInfo> _addNotifiedConnection;
        private readonly RenotificationSynchronizer _synchronizer;
        private ISleeper _sleeper;
        private INotificationHelper _notificationHelper;
        private IScheduleHelper _scheduleHelper;
        private IDispatcherLogger _dispatcherLogger;

        /// <summary>
        /// Worker function to build the list of connections to notify per the Basic Tactic and initiates the notification process.
        /// </summary>
        /// <param name="alarmEvent">The alarm event that summonsed the tactic.</param>
        private void DoStart(SynchronizedAlarmEvent alarmEvent)
        {
            // The token is captured once at entry. A later Stop, or the Stop inside Restart,
            // cancels this run, while the new run uses the new token.
            var cancellationToken = _cancellationTokenSource.Token;
            // An InitialDelay of zero or less skips the wait and both of its log entries.
            if (_configuration.InitialDelay > TimeSpan.Zero)
            {
                var uniqueAlarmId = alarmEvent.GetAlarmEventSnapshot().UniqueAlarmId;

                DispatcherLogger.LogTacticEvent(uniqueAlarmId, _configuration.Name, string.Format(
                    DispatcherStringResources.BasicTacticInstance_Log_InitialDelay, _configuration.InitialDelay), LogType.Normal);
                // Unlike the waits in Notify, this one is not inside any try block in this class.
                Sleeper.Sleep(_configuration.InitialDelay, cancellationToken);
                DispatcherLogger.LogTacticEvent(uniqueAlarmId, _configuration.Name,
                    string.Format(DispatcherStringResources.BasicTacticInstance_Log_InitialDelay_End, _configuration.InitialDelay), LogType.Normal);
            }

            Notify(alarmEvent, cancellationToken);
        }

        private void Notify(SynchronizedAlarmEvent eventData, CancellationToken cancellationToken)
        {
            try
            {
                // The token-source check keeps a run from proceeding after Dispose has set the
                // field to null.
                if (eventData != null && _configuration != null && _cancellationTokenSource != null)
                {
                    // Entries are sorted by Order once and reused on every pass; for example,
                    // orders 3, 1, 2 are called as 1, 2, 3.
                    var callouts = _configuration.CalloutEntryCollection.OrderBy(o => o.Order).ToList();
                    // Repeats counts extra passes: Repeats = 2 gives passes r = 0, 1 and 2, three
                    // in all. Cancellation is checked before each pass.
                    for (int r = 0; r < _configuration.Repeats + 1 && !cancellationToken.IsCancellationRequested; r++)
                    {
                        //Skip 'repeat' delay on first execution.
                        //Only apply delay where a delay time is provided.
                        if (r != 0 && _configuration.RepeatDelay > TimeSpan.Zero)
                        {
                            // If this attempt has been cancelled then discontinue notification.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                return;
                            }

                            // RepeatDelay separates passes only from the second pass onward.
                            Sleeper.Sleep(_configuration.RepeatDelay, cancellationToken);
                        }

                        // stepsLeft lets the last entry of a pass skip its DelayAfter, so the wait
                        // before the next pass is RepeatDelay alone.
                        var stepsLeft = callouts.Count;
                        foreach (var entry in callouts)
                        {
                            // A fresh snapshot is taken for each entry, so each notification sees
                            // the alarm as it is at that moment. BlockIdentifier is set to the
                            // tactic name, '#' and the Order, e.g. 'Night#2'.
                            var alarmEventSnapshot = eventData.GetAlarmEventSnapshot();
                            var notificationEvent = new NotificationEvent(alarmEventSnapshot, _strategyInfo){StrategyInfo = { BlockIdentifier = _configuration.Name + "#" + entry.Order}};
                            // If this attempt has been cancelled then discontinue notification.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                return;
                            }

                            // notified is false when the connection could not be resolved or is
                            // off duty. DelayAfter is then skipped and the next entry is tried at
                            // once.
                            var notified = Notify(entry, notificationEvent, cancellationToken);
                            stepsLeft--;

                            if ((stepsLeft != 0) && notified && (entry.DelayAfter > TimeSpan.Zero))
                            {
                                DispatcherLogger.LogTacticEvent(alarmEventSnapshot.UniqueAlarmId, _configuration.Name, string.Format(
                                    DispatcherStringResources.BasicTacticInstance_Log_CalloutEntry, entry.DelayAfter), LogType.Normal);
                                Sleeper.Sleep(entry.DelayAfter, cancellationToken);
                                DispatcherLogger.LogTacticEvent(alarmEventSnapshot.UniqueAlarmId, _configuration.Name, string.Format(
                                    DispatcherStringResources.BasicTacticInstance_Log_CalloutEntry_DelayAfterEnd, entry.DelayAfter), LogType.Normal);
                            }
                        }
                    }
                }
                else
                {
                    Logger.Log(LogType.ErrorCode, 0, "eventData null");
                }
            }
            catch(OperationCanceledException ex)
            {
                // Stop notification and exit the thread after a logging the cancellation.
                Logger.LogException(ex);
            }
            catch (Exception ex)
            {
                // Both handlers only log, so an exception from any entry ends the whole run and
                // falls through to TacticStopped.
                Logger.LogException(ex);
            }

            // Echo the 'TacticStopped' event if someone is listening.
            OnTacticStopped();
        }

        /// <summary>
        /// Initiates the notification process of an indevidual connection.
        /// </summary>
        private bool Notify(ICalloutEntry calloutEntry, NotificationEvent notificationEvent, CancellationToken cancellationToken)
        {
            // Resolves the entry's connection through the process-wide ConnectionProvider; an
            // unknown connection is skipped without logging.
            var connection = ConnectionProvider.Singleton.GetConnectionInfo(calloutEntry.ConnectionId, calloutEntry.ConnectionType);

            // Make sure we have a legit connection.
            if (connection == null)
            {
                return false;
            }

            // See if the connection is on duty
            EscalationInfo escalationInfo;
            // Off-duty connections are skipped, and GetEscalationInfo logs that case.
            if(!GetEscalationInfo(calloutEntry, notificationEvent.AlarmEvent.UniqueAlarmId, connection, cancellationToken, out escalationInfo))
            {
                return false;
            }

            // Channel timeouts override the 2-minute default from GetEscalationInfo by substring
            // match on the connection type. A type containing 'Voice' gets 10 minutes and one
            // containing 'SMS' gets 3; 'Voice' is tested first, and others keep 2.
            if(connection.ConnectionType.Contains("Voice"))
            {
                escalationInfo.TimeOut = TimeSpan.FromMinutes(10);
            }
            else if (connection.ConnectionType.Contains("SMS"))
            {
                escalationInfo.TimeOut = TimeSpan.FromMinutes(3);
            }

            // Notify the connection
            NotificationHelper.NotifyConnection(notificationEvent, calloutEntry.Order.ToString(), _addNotifiedConnection,
                _synchronizer, escalationInfo, NotificationFilterCondition);
            // true is returned once NotifyConnection has been called, whatever its outcome, and
            // this is what enables DelayAfter for the entry.
            return true;
        }

        private bool GetEscalationInfo(ICalloutEntry calloutEntry, UniqueAlarmId uniqueAlarmId, ConnectionInfo connectionInfo,
             CancellationToken cancellationToken, out EscalationInfo escalationInfo)
        {
            // escalationInfo is an out parameter, so it must be assigned on every path; null
            // accompanies a false return.
            escalationInfo = null;

            // Checks the connection's own schedule by id and type. An off-duty connection is
            // logged to both the general and tactic logs, then reported as not notified.
            if (!ScheduleHelper.IsConnectionOnDuty(connectionInfo.ConnectionId, connectionInfo.ConnectionType))
            {
                var message = string.Format(DispatcherStringResources.Message_BasicTactic_NotOnSchedule, connectionInfo.ConnectionName, _configuration.Name);
                Logger.Log(LogType.Perf, 0, "Connection " + connectionInfo.ConnectionName + " listed in basic tactic " + _configuration.Name + " is not currently scheduled and will not be notified.");
                DispatcherLogger.LogTacticEvent(uniqueAlarmId, _configuration.Name, message, LogType.Normal);
                return false;
            }

            // Retries and their spacing come from the callout entry, and the run's cancellation
            // token is passed along with the notification.
            escalationInfo =  new EscalationInfo
            {
                IsSynchronous = true,
                ConnectionInfo = connectionInfo,
                NumRetries = calloutEntry.Retries,
                TimeOut = TimeSpan.FromMinutes(2),
                DelayBetweenRetries = calloutEntry.DelayBetween,
                CancellationToken = cancellationToken
            };
            return true;
        }

        /// <summary>
        /// Raises the 'TacticStopped' event.
        /// </summary>
        private void OnTacticStopped()
        {
            // The event is initialised with an empty delegate, so invoking it without a null check
            // works with or without subscribers.
            TacticStopped(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing sets the token source to null, which makes later Notify calls take the
                // error branch.
                if (_cancellationTokenSource != null)
                {
                    _cancellationTokenSource.Dispose();
                    _cancellationTokenSource = null;
                }
            }
        }
    }
}
