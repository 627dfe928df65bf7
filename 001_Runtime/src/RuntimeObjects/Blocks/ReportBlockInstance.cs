using System;
using System.Threading;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.GeneralConnection;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.Proxies;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    /// <summary>
    /// Requests a report for one connection, with retries and a wait for the result when the block
    /// is synchronous. Once a block with a connection is loaded, it returns OutPort whatever the
    /// outcome.
    /// </summary>
    public class ReportBlockInstance : BlockInstanceBase
    {
        private IScheduleHelper _scheduleHelper;
        private ISleeper _sleeper;
        private IStandbyStateManager _standbyStateManager;
        private IReporterProxy _reportProxy;
        private readonly object _lock = new object();
        private bool _isWaiting;
        private bool _isNotificationSuccessful;
        private readonly CancellationToken _cancellationToken;
        private IReportBlock _block;

        public IScheduleHelper ScheduleHelper
        {
            get { return _scheduleHelper ?? (_scheduleHelper = new ScheduleHelper()); }
            set { _scheduleHelper = value; }
        }

        public ISleeper Sleeper
        {
            get { return _sleeper ?? (_sleeper = new Sleeper()); }
            set { _sleeper = value; }
        }

        public IStandbyStateManager StandbyStateManager
        {
            // Defaults to the process-wide singleton. The setter allows another instance to be
            // injected.
            private get { return _standbyStateManager ?? (_standbyStateManager = Helpers.StandbyStateManager.Singleton); }
            set { _standbyStateManager = value; }
        }

        public IReporterProxy ReportProxy
        {
            // Defaults to the process-wide singleton. The setter allows another instance to be
            // injected.
            private get { return _reportProxy ?? (_reportProxy = ReporterProxy.Singleton); }
            set { _reportProxy = value; }
        }

        /// <summary>
        /// GenericObjectFactory for ReportBlocks.
        /// </summary>
        public IObjectFactory<IReportBlock> ReportBlockFactory { get; set; } =
            new GenericObjectFactory<ReportBlockEdit, IReportBlock>();

        public ReportBlockInstance(ITacticBlock block)
        {
            // A block that is not an IReportBlock leaves _block null, and Execute logs an error
            // and returns null.
            _block = block as IReportBlock;
        }

        public ReportBlockInstance(Guid blockId)
        {
            BlockId = blockId;
        }

        /// Unfortunately, we have to be hacky with this parameter. Ideally, we would not have this property at all.
        /// The problem is that BlockInstanceBase classes are currently not created using the dependency injection that
        /// we use everywhere else in order to be instantiated. In a complete refactoring, we would repair this issue.
        /// Right now, we need some way to force these block instances to communicate with the database that has been
        /// separated away into a web service. See <see cref="TacticInstanceGenerator"/> for how this works and a
        /// clarification of why it works like this.
        public sealed override Guid BlockId
        {
            get
            {
                lock (_lock)
                {
                    return _block?.Id ?? Guid.Empty;
                }
            }
            set
            {
                lock (_lock)
                {
                    // .ValidResult will throw an exception if there is no result or if there is an invalid result.
                    _block = ReportBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        public override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo,
            Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer,
            NotificationFilterCondition notificationFilterCondition)
        {
            Logger.LogTrace();

            var description = string.Format(DispatcherStringResources.Message_NotificationBlockBlockIdentifier,
                eventData.StrategyInfo.BlockIdentifier);

            // A loaded block without an associated connection is handled the same as a missing
            // block.
            if (_block?.AssociatedConnection == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                    DispatcherStringResources.Error_TacticBlockNull + description, LogType.Error);
                
                return null;
            }

            Logger.Log(LogType.Trace, "NotificationBlock BlockIdentifier: " +
                                      eventData.StrategyInfo.BlockIdentifier);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, 
                description, LogType.Normal);

            var startBlockIdentifier = eventData.StrategyInfo.BlockIdentifier; // "n1"
            // Every attempt shares this identifier, for example "n1#". It is also part of the
            // report key, as in "alarmId/n1#".
            var outputBlockIdentifier = startBlockIdentifier + "#";
            eventData.StrategyInfo.BlockIdentifier = outputBlockIdentifier;
            var reportId = _block.AssociatedReport.ReportId;

            var connection = ConnectionProvider.Singleton.GetConnectionInfo(_block.AssociatedConnection.ConnectionId,
                            _block.AssociatedConnection.ConnectionType);

            if (connection == null)
            {
                var cannotLoadConnections = description + DispatcherStringResources.WhiteCharacter_Space +
                                            DispatcherStringResources.Message_CouldNotLoadAnyConnections;

                Logger.Log(LogType.Warning, "Dispatcher was unable to load connection information from " +
                                            "all notifier modules. A module or network may have failed. Firewalls or " +
                                            "security settings may be preventing communication. See Dispatcher Exception " +
                                            "log for more details.");

                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                    cannotLoadConnections, LogType.Warning);

                // The "v" marker is set on this early return as well, so the identifier never
                // stays at "#".
                eventData.StrategyInfo.BlockIdentifier = startBlockIdentifier + "v";

                return _block.OutPort;
            }

            eventData.StrategyInfo.IsScheduleIgnored = _block.IgnoreSchedules;

            // Reports are synchronous by default, and that is the behavior when the notification/report(/REST service)
            // requests Dispatcher to ACK and wait for the result of the report. If a report block is configured to
            // receive an asynchronous report then that means that there are no retries and there is no timeout for
            // reports (other than the REST service connection timeout, 2 hours - limitation). So, if the configuration
            // is asynchronous, we won't bother trying to resend the report.
            if (_block.IsSynchronous == false)
            {
                // This changes the loaded block object itself, so the zero persists for later
                // executions of this instance.
                _block.Retries = 0;
            }

            if (_block.IgnoreSchedules || ScheduleHelper.IsConnectionOnDuty(connection.ConnectionId, connection.ConnectionType))
            {
                // Runs on a pool thread. Under the lock, the event is set only while Execute is
                // marked as waiting on it.
                Action<GenericResult> callBack = result =>
                {
                    // This callback must be as quick as possible. We're bogging down the CLR threadpool.
                    // ReSharper disable once InconsistentlySynchronizedField
                    lock (_lock)
                    {
                        _isNotificationSuccessful = result.Succeeded;

                        if (_isWaiting && _block.IsSynchronous)
                        {
                            tacticInfo.ARE.Set();
                        }
                    }

                    return;
                };

                // _block.Retries = 0 if _block.IsSynchronous == false
                for (int i = 1; i <= _block.Retries + 1 && !_cancellationToken.IsCancellationRequested; i++)
                {
                    // Standby is checked on every attempt. Attempts made in standby are logged and
                    // skipped without any delay, so later attempts can still send once the
                    // dispatcher becomes active.
                    if (StandbyStateManager.IsActive)
                    {
                        // Waiting before the worker is queued, so that a worker that is done at once still signals the wait.
                        // Always mark it as a failed notification until proven otherwise.
                        lock (_lock)
                        {
                            _isWaiting = true;
                            _isNotificationSuccessful = false;
                        }

                        // If true, a worker thread was queued to call the report REST method.
                        if (Route(reportId, connection.ConnectionId, connection.ConnectionType, outputBlockIdentifier, 
                            description, eventData, callBack))
                        {
                            // An asynchronous report stops after the first successful queueing,
                            // without waiting for any result.
                            if (!_block.IsSynchronous)
                            {
                                break;
                            }
                            else
                            {
                                try
                                {
                                    // The worker is removed from the synchronizer only for the
                                    // wait. The finally block adds it back even if the wait
                                    // throws.
                                    synchronizer.RemoveWorker();
                                    // WaitOne returns false when Timeout elapses without a signal.
                                    var timedOut = !tacticInfo.ARE.WaitOne(_block.Timeout);
                                    lock (_lock)
                                    {
                                        // Cleared under the lock, so a callback arriving after
                                        // this point does not set the event while nothing is
                                        // waiting.
                                        _isWaiting = false;
                                        if (timedOut)
                                        {
                                            Logger.Log(LogType.Warning, description + " Report not received within specific timeout");
                                        }
                                        else if (_isNotificationSuccessful)
                                        {
                                            break;
                                        }
                                    }

                                    // Reached on a timeout or a failed result. A success breaks
                                    // out above.
                                    Logger.Log(LogType.Warning, description + " Report delivery failed");

                                    // The condition i <= Retries skips the delay after the final
                                    // attempt.
                                    if (_block.DelayBetween > TimeSpan.Zero && i <= _block.Retries)
                                    {
                                        DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                                            $"Starting delay between retries of {_block.DelayBetween}", LogType.Normal);

                                        Sleeper.Sleep(_block.DelayBetween, _cancellationToken);

                                        DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                                            $"Ended delay between retries of {_block.DelayBetween}", LogType.Normal);
                                    }
                                }
                                finally
                                {
                                    synchronizer.AddWorker();
                                }
                            }
                        }
                    }
                    else
                    {
                        var conflict = string.Format(DispatcherStringResources.Message_StandbyPreventsReportBlockNotify,
                            eventData.StrategyInfo.BlockIdentifier, connection.ConnectionType, connection.ConnectionName,
                            connection.ConnectionString, connection.ConnectionId);

                        Logger.Log(LogType.Trace,
                            "The dispatcher is currently in standby mode. While in standby mode, reports are not sent. " +
                            $"ReportBlock ({eventData.StrategyInfo.BlockIdentifier}) will not send report to " +
                            $"{connection.ConnectionType} connection {connection.ConnectionName} ({connection.ConnectionString}) " +
                            $"<{connection.ConnectionId}>");

                        DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                            conflict, LogType.Normal);
                    }
                }
            }
            else
            {
                var conflict = string.Format(DispatcherStringResources.Message_SchedulePreventsReportBlockNotify,
                    eventData.StrategyInfo.BlockIdentifier, connection.ConnectionType, connection.ConnectionName,
                    connection.ConnectionString, connection.ConnectionId);

                // Should be trace so as not to flood the logs in the event of a mass notification on a schedule
                // where Dispatcher is primary.
                Logger.Log(LogType.Trace,
                    $"Schedule does not permit ReportBlock ({eventData.StrategyInfo.BlockIdentifier}) to send " +
                    $"report to {connection.ConnectionType} connection {connection.ConnectionName} " +
                    $"({connection.ConnectionString}) <{connection.ConnectionId}>");

                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                    conflict, LogType.Normal);
            }

            // "v" marks the block as finished whether the report was sent, skipped or failed.
            eventData.StrategyInfo.BlockIdentifier = startBlockIdentifier + "v";

            return _block.OutPort;
        }

        private bool Route(Guid reportId, Guid connectionId, string connectionType, string currentBlockIdentifier, 
            string blockDescription, NotificationEvent eventData, Action<GenericResult> callback = null)
        {
            // The return value only says whether the work item was queued. The report outcome
            // comes later through the callback.
            return ThreadPool.QueueUserWorkItem(o =>
            {
                // The key combines the alarm id and the block identifier, for example
                // "alarmId/n1#".
                ReportProxy.PushReport(new ConnectionInfo(connectionId, connectionType), reportId, $"{eventData.AlarmEvent.UniqueAlarmId}/{currentBlockIdentifier}");

                var message = $"{blockDescription} Requested report Id {connectionId}, Type {connectionType}";

                Logger.Log(LogType.Trace, message);
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, message, LogType.Normal);

                // The callback receives a success result once PushReport and the logging have
                // returned.
                callback?.Invoke(new GenericResult(true));
            });
        }
    }
}
