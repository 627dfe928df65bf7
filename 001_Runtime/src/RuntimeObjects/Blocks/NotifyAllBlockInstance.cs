/*
 * Runs a tactic step that notifies every known connection, or only those holding the block's
 * associated role. Execute loads all connections from ConnectionProvider and resolves the role
 * through RoleFactory. It falls back to all connections when the role cannot be fetched or is
 * invalid, then walks the list in order. For each connection it checks the schedule unless the
 * block ignores schedules, hands an EscalationInfo to NotificationHelper and pauses for
 * DelayAfter. The shared eventData is changed per connection, with a new Id and an indexed
 * BlockIdentifier, before each handoff, and the block's OutPort is returned at the end.
 */
using System;
using System.Linq;
using System.Threading;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business;
using TELTATRA.Dispatcher.Business.GeneralConnection;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Role;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    public class NotifyAllBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// Lazily created helpers; assign replacements before Execute runs and the defaults are
        /// never built.
        /// </summary>
        private IScheduleHelper _scheduleHelper;
        private INotificationHelper _notificationHelper;
        /// <summary>
        /// Serializes BlockId reads against the fetch in its setter.
        /// </summary>
        private readonly object _propLock = new object();
        /// <summary>
        /// Null when the constructor receives a block that is not an INotifyAllBlock; Execute then
        /// logs an error and returns null.
        /// </summary>
        private INotifyAllBlock _block;

        public IScheduleHelper ScheduleHelper
        {
            // Built on first read only when nothing was assigned.
            get { return _scheduleHelper ?? (_scheduleHelper = new ScheduleHelper()); }
            set { _scheduleHelper = value; }
        }

        public INotificationHelper NotificationHelper
        {
            get { return _notificationHelper ?? (_notificationHelper = new NotificationHelper()); }
            set { _notificationHelper = value; }
        }

        /// <summary>
        /// GenericObjectFactory for NotifyAllBlocks.
        /// </summary>
        public IObjectFactory<INotifyAllBlock> NotifyAllBlockFactory { get; set; } =
            new GenericObjectFactory<NotifyAllBlockEdit, INotifyAllBlock>();

        /// <summary>
        /// GenericObjectFactory for Roles.
        /// </summary>
        public GenericObjectFactory<RoleView, IRole> RoleFactory { get; set; } =
            new GenericObjectFactory<RoleView, IRole>();

        public NotifyAllBlockInstance(ITacticBlock block)
        {
            // Takes the definition as given; no fetch happens.
            _block = block as INotifyAllBlock;
        }

        public NotifyAllBlockInstance(Guid blockId)
        {
            // Fetches the definition through the BlockId setter; the factory initializers have
            // already run, so NotifyAllBlockFactory is available.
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
                lock (_propLock)
                {
                    // Guid.Empty until a definition is loaded.
                    return _block?.Id ?? Guid.Empty;
                }
            }
            set
            {
                // The lock is held while RunSync blocks on the fetch, so a concurrent read waits
                // for the new definition.
                lock (_propLock)
                {
                    // .ValidResult will throw an exception if there is no result or if there is an invalid result.
                    _block = NotifyAllBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        public override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo,
            Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer,
            NotificationFilterCondition notificationFilterCondition)
        {
            Logger.LogTrace();

            var description = string.Format(DispatcherStringResources.Message_NotifyAllBlockBlockIdentifier,
                eventData.StrategyInfo.BlockIdentifier);

            // Unlike the single-connection block, no associated connection is required; only a
            // missing definition stops execution.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, 
                    DispatcherStringResources.Error_TacticBlockNull + description, LogType.Error);
                
                return null;
            }

            Logger.Log(LogType.Trace, "NotifyAllBlock BlockIdentifier: " +
                                      eventData.StrategyInfo.BlockIdentifier);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, description, LogType.Normal);
            
            var startBlockIdentifier = eventData.StrategyInfo.BlockIdentifier; // "n1"

            // Set before connections are loaded, so it is recorded even when the early return
            // below is taken.
            eventData.StrategyInfo.IsScheduleIgnored = _block.IgnoreSchedules;

            // ToList materializes the sequence once, so the empty check, the filtering, Count and
            // IndexOf all see the same set.
            var allConnections = ConnectionProvider.Singleton.GetAllConnections()?.ToList();
            // A null result and an empty list are treated alike.
            if (allConnections == null || !allConnections.Any())
            {
                var cannotLoadConnections = description + DispatcherStringResources.WhiteCharacter_Space +
                                            DispatcherStringResources.Message_CouldNotLoadAnyConnections;

                Logger.Log(LogType.Error, description + " Dispatcher was unable to load connection information from " +
                                          "all notifier modules. A module or network may have failed. Firewalls or " +
                                          "security settings may be preventing communication. See Dispatcher Exception " +
                                          "log for more details.");

                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                    cannotLoadConnections, LogType.Error);

                // Returns the OutPort without notifying anyone; BlockIdentifier is left at its
                // starting value here, e.g. "n1", rather than marked with "v".
                return _block.OutPort;
            }

            // Some tactics may be configured to notify all connections within a specific role.
            var considerRole = _block.AssociatedRole != null && _block.AssociatedRole.RoleId != System.Guid.Empty;
            // A role configured on the block is only honoured if it can actually be fetched and is
            // valid.
            if (considerRole)
            {
                var roleId = _block.AssociatedRole.RoleId;
                try
                {
                    // Any failure here, including ValidResult throwing for a missing role, is
                    // caught below and turns role filtering off.
                    var role = RoleFactory.FetchAsync(roleId).RunSync().ValidResult;
                    considerRole = role.IsValid;
                }
                catch
                {
                    considerRole = false;
                }

                // Reached when the role fetch failed or the role is invalid; the block then
                // notifies all connections and logs a warning.
                if (!considerRole)
                {
                    var error = string.Format(DispatcherStringResources.Error_ProblemWithRoleOnNotifyAll,
                        eventData.StrategyInfo.TacticName, roleId);

                    Logger.Log(LogType.Warning, $"A NotifyAll block in the tactic '{eventData.StrategyInfo.TacticName}' " +
                                                $"was unable to fetch a valid Role with the id '{roleId}' and will fall " +
                                                "back to notifying all connections. This was most likely caused by a " +
                                                "recently deleted Role. Please check your tactic configuration.");

                    DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, 
                        eventData.StrategyInfo.TacticName, error, LogType.Warning);
                }
            }

            // If this block was configured to notify all connections belonging to a role, then take care of that filtering here.
            var roleConnections = allConnections.Where(c => !considerRole ||
                                                              c.RoleCollection.Any(o => o.Id == _block.AssociatedRole.RoleId)).ToList();

            // Write a dispatcher log to know that we're assigning a weird number of notifications up to the notifiers
            // b/c this block might not have been configured correctly.
            var text = description + DispatcherStringResources.WhiteCharacter_Space +
                       string.Format(DispatcherStringResources.Message_NotifyAllBlockTotal, roleConnections.Count);
            // The count includes connections that may be off duty, because the schedule is checked
            // per connection in the loop. Example: 10 connections with 3 in the role gives a count
            // of 3 when the role is valid and 10 when it is not.
            Logger.Log(LogType.Trace,
                $"{description} Identified {roleConnections.Count} connections (on or off duty)");

            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, text, LogType.Normal);

            // Computed once for the whole loop; it is true only when the tactic provides an ARE
            // and the block is configured as synchronous.
            var isSynchronous = tacticInfo?.ARE != null && _block.IsSynchronous;

            foreach (var connectionBase in roleConnections)
            {
                // Copies the fields NotificationHelper needs from the provider's connection
                // record.
                var connectionInfo = new ConnectionInfo
                {
                    ConnectionId = connectionBase.Id,
                    ConnectionType = connectionBase.Type,
                    ConnectionName = connectionBase.Name,
                    ConnectionString = connectionBase.ConnectionString,
                };

                // The same eventData object is reused for every connection, so each handoff gets a
                // fresh Id to tell the notifications apart.
                eventData.Id = Guid.NewGuid();
                // Indexes the step per connection by its position in the filtered list, e.g. a
                // start of "n1" gives "n1#0", "n1#1" and "n1#2" for three connections.
                eventData.StrategyInfo.BlockIdentifier = startBlockIdentifier + "#" + roleConnections.IndexOf(connectionBase);

                // Off-duty connections are skipped only when the block respects schedules.
                if (_block.IgnoreSchedules || ScheduleHelper.IsConnectionOnDuty(connectionInfo.ConnectionId, connectionInfo.ConnectionType))
                {
                    // Retry count, timeout and delay between retries come from the block and are
                    // the same for every connection.
                    var escalationInfo = new EscalationInfo
                    {
                        IsSynchronous = isSynchronous,
                        ConnectionInfo = connectionInfo,
                        NumRetries = _block.Retries,
                        TimeOut = _block.Timeout,
                        DelayBetweenRetries = _block.DelayBetween,
                        CancellationToken = CancellationToken.None
                    };

                    NotificationHelper.NotifyConnection(eventData, description, addNotifiedConnection, synchronizer,
                        escalationInfo, notificationFilterCondition, tacticInfo?.ARE);

                    // Pauses the executing thread after each on-duty notification only; off-duty
                    // connections add no delay. Example: 4 on-duty connections with a 2 second
                    // DelayAfter add at least 8 seconds.
                    if (_block.DelayAfter > TimeSpan.Zero)
                    {
                        Thread.Sleep(_block.DelayAfter);
                    }
                }
                else
                {
                    // The skip is logged with this connection's indexed identifier, e.g. "n1#2".
                    var conflict = string.Format(DispatcherStringResources.Message_SchedulePreventsNotifyAllBlockNotify,
                        eventData.StrategyInfo.BlockIdentifier, connectionBase.Type, connectionBase.Name,
                        connectionBase.ConnectionString, connectionBase.Id);

                    // Should be trace so as not to flood the logs in the event of a mass notification on a schedule
                    // where Dispatcher is primary.
                    Logger.Log(LogType.Trace,
                        string.Format("Schedule does not permit NotifyAllBlock ({0}) to send notification to {1} connection " +
                                      "{2} ({3}) <{4}>", eventData.StrategyInfo.BlockIdentifier, connectionBase.Type,
                            connectionBase.Name, connectionBase.ConnectionString, connectionBase.Id));

                    DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                        conflict, LogType.Normal);
                }
            }
            
            // Marks the step finished, e.g. "n1v", once every connection has been handled.
            eventData.StrategyInfo.BlockIdentifier = startBlockIdentifier + "v";

            var doneText = description + DispatcherStringResources.WhiteCharacter_Space +
                           DispatcherStringResources.Message_NotifyAllBlockDone;
            Logger.Log(LogType.Trace, description + " Finished all notification dispatching.");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, doneText, LogType.Normal);

            // Stamps the finish with local time in the trace log.
            Logger.Log(LogType.Trace, $"{DateTime.Now} NotifyAll Block.");

            return _block.OutPort;
        }
    }
}
