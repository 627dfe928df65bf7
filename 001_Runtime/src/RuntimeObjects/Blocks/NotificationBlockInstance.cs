/*
 * Runs a tactic's notification step for the single connection that its block definition names. The
 * definition is either handed to the constructor or loaded by Id through the factory in the
 * BlockId setter. Execute then resolves live connection details from ConnectionProvider and checks
 * the schedule unless the block ignores schedules. It passes an EscalationInfo built from the
 * block's retry and timeout settings to NotificationHelper. Along the way it rewrites
 * BlockIdentifier on the shared StrategyInfo to mark the step's progress, and it returns the
 * block's OutPort.
 */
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
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    public class NotificationBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// Backing fields for the lazily created helpers; a value assigned through a setter
        /// replaces the default before it is ever built.
        /// </summary>
        private IScheduleHelper _scheduleHelper;
        private INotificationHelper _notificationHelper;
        /// <summary>
        /// Guards _block so the BlockId getter and setter never see a half-finished fetch.
        /// </summary>
        private readonly object _propLock = new object();
        /// <summary>
        /// Stays null when the constructor is given a block that is not an INotificationBlock;
        /// Execute then logs an error and returns null.
        /// </summary>
        private INotificationBlock _block;

        public IScheduleHelper ScheduleHelper
        {
            // Creates a ScheduleHelper on first read only when none was assigned, so a substitute
            // set beforehand is kept.
            get { return _scheduleHelper ?? (_scheduleHelper = new ScheduleHelper()); }
            set { _scheduleHelper = value; }
        }

        public INotificationHelper NotificationHelper
        {
            get { return _notificationHelper ?? (_notificationHelper = new NotificationHelper()); }
            set { _notificationHelper = value; }
        }

        /// <summary>
        /// GenericObjectFactory for NotificationBlocks.
        /// </summary>
        public IObjectFactory<INotificationBlock> NotificationBlockFactory { get; set; } = 
            new GenericObjectFactory<NotificationBlockEdit, INotificationBlock>();

        /// <summary>
        /// Uses the given definition directly, with no fetch.
        /// </summary>
        public NotificationBlockInstance(ITacticBlock block)
        {
            _block = block as INotificationBlock;
        }

        /// <summary>
        /// Goes through the BlockId setter, which fetches the definition; the property initializer
        /// for NotificationBlockFactory has already run by then, so the factory is not null here.
        /// </summary>
        public NotificationBlockInstance(Guid blockId)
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
                lock (_propLock)
                {
                    // Reports Guid.Empty while no definition is loaded.
                    return _block?.Id ?? Guid.Empty;
                }
            }
            set
            {
                // RunSync blocks the caller until the fetch completes, and the lock is held for
                // that whole time.
                lock (_propLock)
                {
                    // .ValidResult will throw an exception if there is no result or if there is an invalid result.
                    _block = NotificationBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        public override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo, Action<ConnectionInfo> addNotifiedConnection,
            RenotificationSynchronizer synchronizer, NotificationFilterCondition notificationFilterCondition)
        {
            Logger.LogTrace();

            var description = string.Format(DispatcherStringResources.Message_NotificationBlockBlockIdentifier,
                eventData.StrategyInfo.BlockIdentifier);

            // Covers both a missing definition and one with no associated connection; nothing is
            // notified and null is returned instead of an OutPort.
            if (_block?.AssociatedConnection == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                    DispatcherStringResources.Error_TacticBlockNull + description, LogType.Error);
                
                return null;
            }

            Logger.Log(LogType.Trace, "NotificationBlock BlockIdentifier: " +
                                      eventData.StrategyInfo.BlockIdentifier);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, description, LogType.Normal);

            var startBlockIdentifier = eventData.StrategyInfo.BlockIdentifier; // "n1"
            // A null result is logged below and still falls through to the final BlockIdentifier
            // update and OutPort return.
            var connection =
                ConnectionProvider.Singleton.GetConnectionInfo(_block.AssociatedConnection.ConnectionId, _block.AssociatedConnection.ConnectionType);

            if (connection == null)
            {
                var cannotLoadConnections = description + DispatcherStringResources.WhiteCharacter_Space +
                                            DispatcherStringResources.Message_CouldNotLoadAnyConnections;

                Logger.Log(LogType.Warning, description + " Dispatcher was unable to load connection information from " +
                                            "all notifier modules. A module or network may have failed. Firewalls or " +
                                            "security settings may be preventing communication. See Dispatcher Exception " +
                                            "log for more details.");

                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                    cannotLoadConnections, LogType.Warning);
            }
            else
            {
                // Marks the step as in progress while NotificationHelper runs, e.g. "n1" becomes
                // "n1#".
                eventData.StrategyInfo.BlockIdentifier = startBlockIdentifier + "#";
                // Recorded on the shared StrategyInfo so later handling of this event can see
                // whether schedules were bypassed.
                eventData.StrategyInfo.IsScheduleIgnored = _block.IgnoreSchedules;

                // When IgnoreSchedules is true the on-duty lookup is skipped entirely.
                if (_block.IgnoreSchedules || ScheduleHelper.IsConnectionOnDuty(connection.ConnectionId, connection.ConnectionType))
                {
                    // Synchronous only if the tactic supplied an ARE and the block asks for it;
                    // with no ARE the notification is treated as asynchronous.
                    // CancellationToken.None means nothing here can cancel the notification.
                    var escalationInfo = new EscalationInfo
                    {
                        IsSynchronous = tacticInfo?.ARE != null && _block.IsSynchronous,
                        ConnectionInfo = connection,
                        NumRetries = _block.Retries,
                        TimeOut = _block.Timeout,
                        DelayBetweenRetries = _block.DelayBetween,
                        CancellationToken = CancellationToken.None
                    };

                    NotificationHelper.NotifyConnection(eventData, description, addNotifiedConnection, synchronizer,
                        escalationInfo, notificationFilterCondition, tacticInfo?.ARE);
                }
                else
                {
                    // Off duty: nothing is sent, and the skip is logged with the in-progress
                    // identifier, e.g. "n1#".
                    var conflict = string.Format(
                        DispatcherStringResources.Message_SchedulePreventsNotificationBlockNotify,
                        eventData.StrategyInfo.BlockIdentifier, connection.ConnectionType, 
                        connection.ConnectionName, connection.ConnectionString, connection.ConnectionId);

                    Logger.Log(LogType.Trace,
                        string.Format("Schedule does not permit NotificationBlock ({0}) to " +
                                      "send notification to {1} connection {2} ({3}) <{4}>",
                            eventData.StrategyInfo.BlockIdentifier, connection.ConnectionType, connection.ConnectionName,
                            connection.ConnectionString, connection.ConnectionId));

                    DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName,
                        conflict, LogType.Normal);
                }
            }
            
            // Marks the step finished, e.g. "n1v", on every path that reaches here, including a
            // failed connection load.
            eventData.StrategyInfo.BlockIdentifier = startBlockIdentifier + "v";

            return _block.OutPort;
        }
    }
}
