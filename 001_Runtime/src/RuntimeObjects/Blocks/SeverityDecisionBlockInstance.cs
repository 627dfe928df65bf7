/*
 * Chooses the outgoing port of a severity decision step by comparing the alarm condition's
 * severity with the block's threshold. A strictly greater severity goes to the true port; anything
 * else goes to the false port. The block comes from a tactic block passed to the constructor or is
 * fetched synchronously by id in the BlockId setter. Execute appends '>' or '<' to the event's
 * BlockIdentifier trail before logging the decision.
 */
using System;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    public class SeverityDecisionBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// Gets the SeverityDecisionBlock factory.
        /// </summary>
        public IObjectFactory<ISeverityDecisionBlock> SeverityDecisionBlockFactory { get; set; } = new GenericObjectFactory<SeverityDecisionBlockEdit, ISeverityDecisionBlock>();

        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace(0);

            string blockMessage = string.Format(
                DispatcherStringResources.Message_SeverityDecisionBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            // Without a block definition there is no threshold to compare against. The error goes
            // to the tactic log and null is returned in place of a port.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                    eventData.StrategyInfo.TacticName, DispatcherStringResources.Error_TacticBlockNull + blockMessage,
                    LogType.ErrorCode);
                return null;
            }

            Logger.Log(LogType.Perf, 0, "SeverityDecisionBlock BlockIdentifier: " + eventData.StrategyInfo.BlockIdentifier);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                eventData.StrategyInfo.TacticName, blockMessage, LogType.Normal);

            // The comparison is strict: with a threshold of 500, severity 501 takes TrueOutPort,
            // while 500 itself takes FalseOutPort.
            string nextPort = eventData.AlarmEvent.Condition.Severity > _block.Threshold ? _block.TrueOutPort : _block.FalseOutPort;
            // The marker follows the chosen port name, so the trail shows which side of the
            // threshold the alarm fell on.
            eventData.StrategyInfo.BlockIdentifier += nextPort == _block.TrueOutPort ? ">" : "<";

            var logMessage = blockMessage + DispatcherStringResources.WhiteCharacter_Space +
                             string.Format(DispatcherStringResources.Message_SeverityDecisionBlockNextPortInfo,
                                 nextPort, eventData.AlarmEvent.Condition.Severity, _block.Threshold);
            Logger.Log(LogType.Perf, 0, $"Determined next port is '{nextPort}' based on value '{eventData.AlarmEvent.Condition.Severity}' being greater than value '{_block.Threshold}'");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                eventData.StrategyInfo.TacticName, logMessage, LogType.Normal);

            return nextPort;
        }


        /// <summary>
        /// Serialises reads and replacements of _block made through BlockId. Execute reads _block
        /// without taking it.
        /// </summary>
        private readonly object _propLock = new object();
        private ISeverityDecisionBlock _block;

        /// <summary>
        /// A block of another type leaves _block null, which Execute reports as an error.
        /// </summary>
        public SeverityDecisionBlockInstance(ITacticBlock block)
        {
            _block = block as ISeverityDecisionBlock;
        }

        /// <summary>
        /// Fetches at construction through the default factory, because the property initializer
        /// runs before this body and no other factory can be assigned first.
        /// </summary>
        public SeverityDecisionBlockInstance(Guid blockId)
        {
            BlockId = blockId;
        }


        #region IBlockInstance Members
        public override sealed Guid BlockId
        {
            get
            {
                lock (_propLock)
                    return _block?.Id ?? Guid.Empty;
            }
            set
            {
                // Blocks on the asynchronous fetch and replaces the current block with its result.
                lock (_propLock)
                    _block = SeverityDecisionBlockFactory.FetchAsync(value).RunSync().ValidResult;
            }
        }
        #endregion
    }
}
