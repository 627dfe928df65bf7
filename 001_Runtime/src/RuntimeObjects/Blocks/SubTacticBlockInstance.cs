/*
 * Executes a sub-tactic step in a tactic: it appends '[]v' to the event's BlockIdentifier trail,
 * logs the step and returns the block's single OutPort. SubTacticId exposes the id of the tactic
 * this block refers to, or Guid.Empty when there is none. Execute itself does not run that tactic.
 * The definition comes from the constructor or from a synchronous fetch by id in the BlockId
 * setter.
 */
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;
using System;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    public class SubTacticBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// Gets the SubTacticBlock factory.
        /// </summary>
        public IObjectFactory<ISubTacticBlock> SubTacticBlockFactory { get; set; } = new GenericObjectFactory<SubTacticBlockEdit, ISubTacticBlock>();

        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace(0);

            // Use this to update the block Identifier with the current block's name.
            eventData.StrategyInfo.BlockIdentifier += "[]v";

            // Formatted after the marker is appended, so the log shows the trail including '[]v'.
            string blockMessage = string.Format(
                DispatcherStringResources.Message_SubTacticBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            // The marker is already on the trail when null is returned for a missing block.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, 
                    eventData.StrategyInfo.TacticName, DispatcherStringResources.Error_TacticBlockNull + blockMessage, 
                    LogType.ErrorCode);
                return null;
            }

            Logger.Log(LogType.Perf, 0, "SubTacticBlock BlockIdentifier: " + eventData.StrategyInfo.BlockIdentifier);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, 
                eventData.StrategyInfo.TacticName, blockMessage, LogType.Normal);

            // A single outgoing port, so no condition is evaluated.
            return _block.OutPort;
        }

        /// <summary>
        /// Read under the same lock as BlockId, so the id comes from the block currently held. It
        /// is Guid.Empty when there is no block or no associated tactic.
        /// </summary>
        public Guid SubTacticId
        {
            get
            {
                lock (_propLock)
                    return _block?.AssociatedTactic?.SubTacticId ?? Guid.Empty;
            }
        }


        /// <summary>
        /// Serialises access to _block between SubTacticId, BlockId and the setter that swaps it.
        /// </summary>
        private readonly object _propLock = new object();
        private ISubTacticBlock _block;

        public SubTacticBlockInstance(ITacticBlock block)
        {
            _block = block as ISubTacticBlock;
        }

        /// <summary>
        /// Runs the BlockId setter, which fetches with the default factory because no caller could
        /// have replaced it yet.
        /// </summary>
        public SubTacticBlockInstance(Guid blockId)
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
                // Blocks until the asynchronous fetch completes, then replaces the current block
                // with its result.
                lock (_propLock)
                    _block = SubTacticBlockFactory.FetchAsync(value).RunSync().ValidResult;
            }
        }
        #endregion
    }
}
