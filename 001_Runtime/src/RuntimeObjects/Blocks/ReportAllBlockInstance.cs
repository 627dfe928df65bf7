/*
 * Sends the block's associated report to every connection from the connection provider, optionally
 * limited to those holding the block's role, then returns the block's out port. For each eligible
 * connection that is on duty, or for every one when schedules are ignored, Execute makes up to
 * Retries + 1 attempts and skips an attempt while the standby manager is not active. Each attempt
 * calls Route, which queues a thread-pool work item that pushes the report through the reporter
 * proxy and then invokes a callback. In synchronous mode Execute waits on tacticInfo.ARE, which
 * the callback sets, and the _isWaiting and _isNotificationSuccessful flags, guarded by _lock,
 * carry state between the two threads. Collaborators are created lazily on first read unless they
 * were set beforehand.
 */
namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using TELTATRA.BusinessCore.Extensions;
    using TELTATRA.BusinessCore.Factories;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Business.GeneralConnection;
    using TELTATRA.Dispatcher.Business.Interfaces;
    using TELTATRA.Dispatcher.Business.Tactic.Blocks;
    using TELTATRA.Dispatcher.Runtime.Helpers;
    using TELTATRA.Dispatcher.Runtime.Proxies;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;
    using Resources = TELTATRA.Dispatcher.Business.Resources;

    /// <summary>
    /// Defines the <see cref="ReportAllBlockInstance"/>.
    /// </summary>
    public class ReportAllBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// Set true just before an attempt is queued and cleared after the wait ends; the callback
        /// signals tacticInfo.ARE only while this is true and the block is synchronous.
        /// </summary>
        private bool _isWaiting = false;

        /// <summary>
        /// Reset to false before each attempt and written by the callback; read after the wait to
        /// decide whether the attempt counts as delivered.
        /// </summary>
        private bool _isNotificationSuccessful = false;

        /// <summary>
        /// Guards the two flags above, which Execute and thread-pool callbacks share, and also the
        /// BlockId getter and setter.
        /// </summary>
        private readonly object _lock = new object();

        private readonly CancellationToken _cancellationToken;

        private IScheduleHelper _scheduleHelper;

        private IStandbyStateManager _standbyStateManager;

        private IReporterProxy _reportProxy;

        private ISleeper _sleeper;

        /// <summary>
        /// The instance of underlying Business object.
        /// </summary>
        /// <value>The block.</value>
        private IReportAllBlock _block;

        /// <summary>
        /// Gets or sets the schedule helper.
        /// </summary>
        /// <value>The schedule helper.</value>
        public IScheduleHelper ScheduleHelper
        {
            // Creates the default on first read when nothing was assigned, so a helper set earlier
            // replaces it.
            get
            {
                return _scheduleHelper ?? (_scheduleHelper = new ScheduleHelper());
            }

            set
            {
                _scheduleHelper = value;
            }
        }

        /// <summary>
        /// Gets or sets the sleeper.
        /// </summary>
        /// <value>The sleeper.</value>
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

        /// <summary>
        /// Gets or sets the standby state manager.
        /// </summary>
        /// <value>The standby state manager.</value>
        public IStandbyStateManager StandbyStateManager
        {
            get
            {
                // Falls back to the shared StandbyStateManager.Singleton rather than to a new
                // instance.
                return _standbyStateManager ?? (_standbyStateManager = TELTATRA.Dispatcher.Runtime.Helpers.StandbyStateManager.Singleton);
            }

            set
            {
                _standbyStateManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the report proxy.
        /// </summary>
        /// <value>The report proxy.</value>
        public IReporterProxy ReportProxy
        {
            get
            {
                // Falls back to the shared ReporterProxy.Singleton, so all instances push through
                // one proxy unless one is assigned.
                return this._reportProxy ?? (_reportProxy = ReporterProxy.Singleton);
            }

            set
            {
                this._reportProxy = value;
            }
        }

        /// <summary>
        /// Gets or sets the ReportAll block factory.
        /// </summary>
        /// <value>The report all block factory.</value>
        public IObjectFactory<IReportAllBlock> ReportAllBlockFactory { get; set; } = new GenericObjectFactory<ReportAllBlockEdit, IReportAllBlock>();

        /// <summary>
        /// Initializes new instance of ReportAllBlockInstance. 
        /// </summary>
        public ReportAllBlockInstance(ITacticBlock block)
        {
            // The as cast leaves _block null for a block of another type; Execute then logs
            // Error_TacticBlockNull and returns null.
            this._block = block as IReportAllBlock;            
        }

        /// <summary>
        /// Initializes new instance of ReportAllBlockInstance.
        /// </summary>
        public ReportAllBlockInstance(Guid blockId)
        {
            // Goes through the BlockId setter, which fetches the block from ReportAllBlockFactory
            // under _lock.
            this.BlockId = blockId;
        }

        /// <summary>
        /// Gets or sets the identifier of wrapped BO.
        /// </summary>
        /// <value>The block identifier.</value>
        public override sealed Guid BlockId
        {
            get
            {
                lock (_lock)
                {
                    // Returns Guid.Empty when no block is wrapped.
                    return _block?.Id ?? Guid.Empty;
                }
            }

            set
            {
                lock (_lock)
                {
                    // RunSync blocks the calling thread until the fetch completes; ValidResult
                    // becomes the wrapped block.
                    this._block = this.ReportAllBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        /// <summary>
        /// Executes the specified event data.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        /// <param name="tacticInfo">The tactic info.</param>
        /// <param name="addNotifiedConnection"></param>
        /// <returns></returns>
        public override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo, Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer, NotificationFilterCondition notificationFilterCondition)
        {
            Logger.LogTrace();

            string blockDescription = string.Format(Resources.DispatcherStringResources.Message_NotificationBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            // With no wrapped block the caller receives a null port.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, Resources.DispatcherStringResources.Error_TacticBlockNull + blockDescription, LogType.eError);

                return null;
            }

            Logger.Log(LogType.eDebug, 0, $"NotifyAllBlock BlockIdentifier: {eventData.StrategyInfo.BlockIdentifier}");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, blockDescription, LogType.eInfo);

            // Saved so per-connection identifiers and the final one start from the value on entry:
            // "3" gives "3#0", "3#1" for the connections and "3v" on exit.
            var originalBlockIdentifier = eventData.StrategyInfo.BlockIdentifier;
            eventData.StrategyInfo.IsScheduleIgnored = _block.IgnoreSchedules;

            var reportId = _block.AssociatedReport.ReportId;
            var blockIdentifierPrefix = $"{originalBlockIdentifier}#";

            IList<IGeneralConnection> allConnections;

            lock (_lock)
            {
                // A null provider result stays null through ?., and the list is a snapshot used
                // for filtering and for IndexOf.
                allConnections = ConnectionProvider.Singleton.GetAllConnections()?.ToList();
            }

            if (allConnections == null || !allConnections.Any())
            {
                var deliveryStatus = $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}{Resources.DispatcherStringResources.Message_CouldNotLoadAnyConnections}";
                Logger.Log(
                    LogType.eError,
                    0,
                    $"{blockDescription} Dispatcher was unable to load connection information from all notifier modules. A module or network may have failed. Firewalls or security settings may be preventing communication. See Dispatcher Exception log for more details.");
                DispatcherLogger.LogTacticEvent(
                    eventData.AlarmEvent.UniqueAlarmId,
                    eventData.StrategyInfo.TacticName,
                    deliveryStatus,
                    LogType.eError);

                // Returns the out port without appending "v" to the block identifier, unlike the
                // normal exit.
                return _block.OutPort;
            }

            // A role whose RoleId is Guid.Empty counts as no role, so every connection stays
            // eligible.
            var considerRole = _block.AssociatedRole != null && Guid.Empty.Equals(_block.AssociatedRole.RoleId) == false;

            IList<IGeneralConnection> eligibleConnections;

            lock (_lock)
            {
                // With a role, a connection is kept when any entry in its RoleCollection has that
                // role's id.
                eligibleConnections = allConnections.Where(
                    c => considerRole == false
                         || (c.RoleCollection.Any(o => o.Id == _block.AssociatedRole.RoleId))).ToList();
            }            

            // The count covers on- and off-duty connections; duty is checked per connection in the
            // loop.
            var totalStatus = $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}{string.Format(Resources.DispatcherStringResources.Message_NotifyAllBlockTotal, eligibleConnections.Count)}";
            Logger.Log(
                LogType.eDebug,
                0,
                $"{blockDescription} Identified {eligibleConnections.Count} connections (on or off duty)");
            DispatcherLogger.LogTacticEvent(
                eventData.AlarmEvent.UniqueAlarmId,
                eventData.StrategyInfo.TacticName,
                totalStatus,
                LogType.eInfo);

            foreach (var connection in eligibleConnections)
            {
                eventData.StrategyInfo.IsScheduleIgnored = this._block.IgnoreSchedules;

                // IgnoreSchedules bypasses the duty check entirely.
                if (this._block.IgnoreSchedules || this.ScheduleHelper.IsConnectionOnDuty(connection.Id, connection.Type))
                {
                    // A fresh callback per connection; it runs on the thread-pool thread after
                    // Route's work item pushes the report.
                    Action<GenericResult> callback = result =>
                        {
                            lock (_lock)
                            {
                                _isNotificationSuccessful = result.Succeeded;
                                Logger.Log(LogType.eDebug, 0, _isNotificationSuccessful ? "Dispatcher successfully notified of report" : "Failed to notify dispatcher about report");

                                if (_block.IsSynchronous && _isWaiting)
                                {
                                    tacticInfo.ARE.Set();
                                }
                            }
                        };

                    // Attempts run from 1 to Retries + 1, so Retries = 2 gives three attempts;
                    // each standby skip uses up one of them.
                    for (int i = 1; i <= _block.Retries + 1; i++)
                    {
                        // While the standby manager is not active nothing is queued for this
                        // attempt, and there is no wait or retry delay.
                        if (StandbyStateManager.IsActive == false)
                        {
                            var deliveryStatus = $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}{string.Format(Resources.DispatcherStringResources.Message_StandbyPreventsReportAllBlockNotify, eventData.StrategyInfo.BlockIdentifier,connection.Type, connection.Name,connection.ConnectionString,connection.Id)}";
                            this.Logger.Log(LogType.eDebug, 0, $"The dispatcher is currently in standby mode. While in standby mode, reports are not sent. ReportAllBlock ({eventData.StrategyInfo.BlockIdentifier}) will not send notification to {connection.Type} connection {connection.Name} ({connection.ConnectionString}) <{connection.Id}>");
                            this.DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, deliveryStatus, LogType.eInfo);

                            continue;
                        }

                        // Waiting before the worker is queued, so that a worker that is done at once still signals the wait.
                        lock (_lock)
                        {
                            _isWaiting = true;
                            _isNotificationSuccessful = false;
                        }

						// Route returns whether the work item was queued; when it was not, this
						// attempt ends without waiting or delay and the loop moves on.
						if (Route(reportId, connection.Id, connection.Type, blockIdentifierPrefix + eligibleConnections.IndexOf(connection), blockDescription, eventData, callback))
						{
							// Asynchronous blocks stop after the first queued attempt and never
							// wait for the callback.
							if (_block.IsSynchronous == false)
							{
								break;
							}

							try
							{
								// Paired with AddWorker in finally, so each RemoveWorker around
								// the wait and retry delay is matched even if either throws.
								synchronizer.RemoveWorker();

								// WaitOne returns false when Timeout passes without the callback
								// setting tacticInfo.ARE.
								var timedOut = !tacticInfo.ARE.WaitOne(this._block.Timeout);

								lock (_lock)
								{
									// Cleared under the lock, so a callback arriving after this
									// point does not set the event.
									_isWaiting = false;

									if (timedOut)
									{
										Logger.Log(LogType.eWarning, 0, $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}Report not received within specific timeout");
									}
									else if (_isNotificationSuccessful)
									{
										// Only a signalled wait with a successful result ends the
										// retries; a timeout or failure falls through to the
										// failure log and the delay.
										break;
									}
								}

								Logger.Log(LogType.eWarning, 0, $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}Report delivery failed");

								// The i <= Retries check skips the delay after the last attempt:
								// with Retries = 2, delays follow attempts 1 and 2 but not 3.
								if (_block.DelayBetween > TimeSpan.Zero && i <= this._block.Retries)
								{
									DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, $"Starting delay between retries of {_block.DelayBetween}", LogType.eInfo);

									Sleeper.Sleep(_block.DelayBetween, _cancellationToken);

									DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, $"Ended delay between retries of {_block.DelayBetween}", LogType.eInfo);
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
                    // An off-duty connection gets no attempts at all; only this log entry is
                    // written.
                    var deliveryStatus = $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}{string.Format(Resources.DispatcherStringResources.Message_SchedulePreventsReportAllBlockNotify, eventData.StrategyInfo.BlockIdentifier, connection.Type, connection.Name, connection.ConnectionString, connection.Id)}";
                    Logger.Log(LogType.eDebug, 0, $"Schedule does not permit ReportAllBlock ({eventData.StrategyInfo.BlockIdentifier}) to send report to {connection.Type} connection {connection.Name} ({connection.ConnectionString}) <{connection.Id}>");
                    DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, deliveryStatus, LogType.eInfo);
                }

                // Runs after every connection, including skipped ones and the last, and blocks
                // this thread directly instead of going through Sleeper.
                if (_block.DelayAfter > TimeSpan.Zero)
                {
                    System.Threading.Thread.Sleep(_block.DelayAfter);
                }
            }

            // Rebuilt from the saved value, so the per-connection "#n" suffixes never accumulate
            // in the final identifier.
            eventData.StrategyInfo.BlockIdentifier = originalBlockIdentifier + "v";
            return _block.OutPort;
        }

        /// <summary>
        /// Queues the push and returns at once; the result tells only whether queuing succeeded,
        /// not whether the report was delivered.
        /// </summary>
        private bool Route(Guid reportId, Guid connectionId, string connectionType, string currentBlockIdentifier, string blockDescription, NotificationEvent eventData, Action<GenericResult> callback = null)
        {
            return System.Threading.ThreadPool.QueueUserWorkItem(
                 o =>
                 {
                     // The reference joins alarm and identifier: alarm "A1" with identifier "3#0"
                     // gives "A1/3#0".
                     ReportProxy.PushReport(new ConnectionInfo(connectionId, connectionType), reportId, $"{eventData.AlarmEvent.UniqueAlarmId}/{currentBlockIdentifier}");
                     
                     var deliveryStatus = $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}{string.Format("Requested report Id {0}, Type {1}", connectionId, connectionType)}";
                     Logger.Log(
						LogType.eDebug,
						0,
						$"{blockDescription} Requested report Id {connectionId}, Type {connectionType}");
					DispatcherLogger.LogTacticEvent(
						eventData.AlarmEvent.UniqueAlarmId,
						eventData.StrategyInfo.TacticName,
						deliveryStatus,
						LogType.eInfo);
					
                     // The callback receives a succeeded result once PushReport returns and the
                     // logs are written; nothing here passes it a failure.
                     callback?.Invoke(new GenericResult(true));
                 });
        }
    }
}
