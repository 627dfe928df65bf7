/*
 * Chooses the outgoing port of a schedule decision step in a tactic. Execution continues on the
 * true port when the block's associated schedule is on duty, or when no schedule is associated at
 * all; otherwise it continues on the false port. The block definition is either a tactic block
 * passed to the constructor or one fetched synchronously by id through the BlockId setter. Execute
 * appends '>' or '<' to the event's BlockIdentifier trail to record the branch taken, then logs
 * the decision to both the general log and the tactic event log.
 */
using System;
using System.Globalization;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    public class ScheduleDecisionBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// Lazily creates a default ScheduleHelper on first read. The setter lets another
        /// implementation be injected, and Execute uses whichever one is held when it runs.
        /// </summary>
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

        /// <summary>
        /// Gets the ScheduleDecisionBlock factory.
        /// </summary>
        public IObjectFactory<IScheduleDecisionBlock> ScheduleDecisionBlockFactory { get; set; } = new GenericObjectFactory<ScheduleDecisionBlockEdit, IScheduleDecisionBlock>();
        private IScheduleHelper _scheduleHelper;
        /// <summary>
        /// Null when the constructor's block is not an IScheduleDecisionBlock or when the factory
        /// fetch yields no block. Execute then logs an error and returns null instead of a port
        /// name.
        /// </summary>
        private IScheduleDecisionBlock _block;

        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace(0);

            string blockMessage = string.Format(
                DispatcherStringResources.Message_ScheduleDecisionBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            // With no block there are no ports to choose from. The trail is left unchanged and
            // null is returned.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                    eventData.StrategyInfo.TacticName, DispatcherStringResources.Error_TacticBlockNull + blockMessage,
                    LogType.ErrorCode);
                return null;
            }

            Logger.Log(LogType.Perf, 0, "ScheduleDecisionBlock BlockIdentifier: " + eventData.StrategyInfo.BlockIdentifier);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                eventData.StrategyInfo.TacticName, blockMessage, LogType.Normal);

            // Guid.Empty means no schedule is associated (see ScheduleId), so the block counts as
            // on duty and takes the true port without consulting the schedule helper.
            bool isOnDuty = ScheduleId.Equals(Guid.Empty) || ScheduleHelper.IsOnDuty(ScheduleId);
            string nextPort = isOnDuty ? _block.TrueOutPort : _block.FalseOutPort;
            // The marker is derived from the chosen port name: a trail 'abc' becomes 'abc>' on the
            // true branch and 'abc<' on the false one.
            eventData.StrategyInfo.BlockIdentifier += nextPort == _block.TrueOutPort ? ">" : "<";

            var logMessage = blockMessage + DispatcherStringResources.WhiteCharacter_Space +
                             string.Format(DispatcherStringResources.Message_ScheduleDecisionBlockInfo,
                                 ScheduleId, DateTime.Now.ToString(CultureInfo.InvariantCulture), nextPort);
            // DateTime.Now is local time formatted with the invariant culture, so the log text
            // does not depend on the machine's regional settings.
            Logger.Log(LogType.Perf, 0, $"{blockMessage} Schedule Name: {ScheduleId}; Now: {DateTime.Now.ToString(CultureInfo.InvariantCulture)}; next port: '{nextPort}'");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                eventData.StrategyInfo.TacticName, logMessage, LogType.Normal);

            return nextPort;
        }


        /// <summary>
        /// Serialises reads of BlockId with the setter that fetches and swaps _block.
        /// </summary>
        private readonly object _propLock = new object();

        /// <summary>
        /// Wraps an already loaded block; a block of another type leaves _block null.
        /// </summary>
        public ScheduleDecisionBlockInstance(ITacticBlock block)
        {
            _block = block as IScheduleDecisionBlock;
        }

        /// <summary>
        /// Runs the BlockId setter at construction time. Property initializers run before this
        /// body, so the fetch always uses the default factory.
        /// </summary>
        public ScheduleDecisionBlockInstance(Guid blockId)
        {
            BlockId = blockId;
        }

        /// <summary>
        /// Guid.Empty when there is no block or it has no associated schedule. Unlike BlockId, this
        /// is read without the lock.
        /// </summary>
        public Guid ScheduleId => _block?.AssociatedSchedule?.ScheduleId ?? Guid.Empty;


        #region IBlockInstance Members
        public override sealed Guid BlockId
        {
            get
            {
                // Reading under the lock keeps the returned id consistent with a concurrent
                // replacement of _block.
                lock (_propLock)
                    return _block?.Id ?? Guid.Empty;
            }
            set
            {
                // Blocks the calling thread until the asynchronous fetch completes, then replaces
                // the current block with ValidResult.
                lock (_propLock)
                    _block = ScheduleDecisionBlockFactory.FetchAsync(value).RunSync().ValidResult;
            }
        }
        #endregion
    }
}
