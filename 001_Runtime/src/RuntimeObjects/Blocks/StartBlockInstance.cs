/*
 * Executes the entry block of a tactic, which makes no decision. It marks the event's
 * BlockIdentifier trail with 'O' on entry and 'v' after logging, then returns the block's single
 * OutPort. As with the other block instances, the definition is either a tactic block given to the
 * constructor or one fetched synchronously by id through the BlockId setter.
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
    public class StartBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// Gets the StartBlock factory.
        /// </summary>
        public IObjectFactory<IStartBlock> StartBlockFactory { get; set; } = new GenericObjectFactory<StartBlockEdit, IStartBlock>();

        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace(0);

            // Use this to update the block Identifier with the current block's name.
            eventData.StrategyInfo.BlockIdentifier += "O";

            // The message is formatted after 'O' is appended, so the logged identifier already
            // includes this block's marker: a trail 'abc' is logged as 'abcO'.
            string blockMessage = string.Format(
                DispatcherStringResources.Message_StartBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            // The 'O' stays on the trail even when the block is missing and null is returned.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, 
                    eventData.StrategyInfo.TacticName, DispatcherStringResources.Error_TacticBlockNull + blockMessage, 
                    LogType.ErrorCode);
                return null;
            }

            Logger.Log(LogType.Perf, 0, "StartBlock BlockIdentifier: " + eventData.StrategyInfo.BlockIdentifier);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, 
                eventData.StrategyInfo.TacticName, blockMessage, LogType.Normal);

            // 'v' is added only on the success path, so a trail ending in 'O' without a following
            // 'v' marks a start block that had no definition.
            eventData.StrategyInfo.BlockIdentifier += "v";

            // Returns the single outgoing port; no condition is evaluated.
            return _block.OutPort;
        }


        /// <summary>
        /// Guards _block while BlockId reads it or the setter replaces it.
        /// </summary>
        private readonly object _propLock = new object();
        private IStartBlock _block;

        /// <summary>
        /// A block that is not an IStartBlock leaves _block null.
        /// </summary>
        public StartBlockInstance(ITacticBlock block)
        {
            _block = block as IStartBlock;
        }

        /// <summary>
        /// Fetches through the default factory, since no caller can replace it before the
        /// constructor body runs.
        /// </summary>
        public StartBlockInstance(Guid blockId)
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
                // Blocks until the asynchronous fetch finishes, then replaces the current block
                // with its result.
                lock (_propLock)
                    _block = StartBlockFactory.FetchAsync(value).RunSync().ValidResult;
            }
        }
        #endregion
    }
}
