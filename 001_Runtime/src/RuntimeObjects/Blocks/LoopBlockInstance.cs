namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    using System;

    using TELTATRA.BusinessCore.Extensions;
    using TELTATRA.BusinessCore.Factories;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Business.Interfaces;
    using TELTATRA.Dispatcher.Business.Tactic.Blocks;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;
    using Resources = TELTATRA.Dispatcher.Business.Resources;

    /// <summary>
    /// Defines the <see cref="LoopBlockInstance"/>.
    /// </summary>
    public class LoopBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// The lock for synchronized access to member variables.
        /// </summary>
        private readonly object _propLock = new object();

        /// <summary>
        /// The instance of underlying Business object.
        /// </summary>
        /// <value>The block.</value>
        private ILoopBlock _block;

        /// <summary>
        /// Gets or sets the Loop block factory.
        /// </summary>
        /// <value>The loop block factory.</value>
        public IObjectFactory<ILoopBlock> LoopBlockFactory { get; set; } = new GenericObjectFactory<LoopBlockEdit, ILoopBlock>();

        /// <summary>
        /// Initializes new instance of LoopBlockInstance. 
        /// </summary>
        public LoopBlockInstance(ITacticBlock block)
        {
            // A block that is not an ILoopBlock leaves _block null, and Execute then returns null.
            _block = block as ILoopBlock;
        }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoopBlockInstance"/> class.
    /// </summary>
    /// <param name="blockId">The block identifier.</param>
    public LoopBlockInstance(Guid blockId)
        {
            // Field initializers run before this body, so LoopBlockFactory and _propLock are ready
            // for the setter.
            BlockId = blockId;
        }

        /// <summary>
        /// Gets or sets the identifier of wrapped BO.
        /// </summary>
        /// <value>The block identifier.</value>
        public override sealed Guid BlockId
        {
            get
            {
                lock (_propLock)
                {
                    return this._block?.Id ?? Guid.Empty;
                }
            }

            set
            {
                lock (_propLock)
                {
                    this._block = this.LoopBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        /// <summary>
        /// Executes the specified event data.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        /// <param name="tacticInfo">The tactic info.</param>
        /// <returns></returns>
        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace();

            string blockDescription = string.Format(Resources.DispatcherStringResources.Message_LoopBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, Resources.DispatcherStringResources.Error_TacticBlockNull + blockDescription, LogType.eError);

                return null;
            }

            Logger.Log(LogType.eDebug, 0, $"LoopBlock BlockIdentifier: {eventData.StrategyInfo.BlockIdentifier}");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, blockDescription, LogType.eInfo);

            // The counter is kept in tacticInfo per block Id, so it survives between visits to
            // this block within the same tactic run.
            var loopCount = tacticInfo.GetLoopCount(_block.Id);
            Logger.Log(LogType.eDebug, 0, $"LoopBlock iteration {loopCount} of {_block.LoopCount}");

            string nextPort;
            // If the counter starts at 0 and LoopCount is 3, counts 0 and 1 go to FalseOutPort and
            // count 2 goes to TrueOutPort. That makes three passes in all. A LoopCount of 1 or
            // less exits on the first pass for any non-negative count.
            if (loopCount < _block.LoopCount - 1)
            {
                tacticInfo.IncrementLoopCount(_block.Id);
                // "^" marks a pass that goes back into the loop, and "v" marks the exit.
                eventData.StrategyInfo.BlockIdentifier += "^";
                nextPort = _block.FalseOutPort;
            }
            else
            {
                // Resetting on exit means the next time the tactic reaches this block, it counts
                // from the start again.
                tacticInfo.ResetCounter(_block.Id);
                eventData.StrategyInfo.BlockIdentifier += "v";
                nextPort = _block.TrueOutPort;
            }

            // loopCount is the value read before any increment, so the message shows the count for
            // this pass.
            var deliveryStatus = $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}{string.Format(Resources.DispatcherStringResources.Message_LoopBlockUsingPort, nextPort, loopCount)}";
            Logger.Log(LogType.eDebug, 0, $"{blockDescription} Determined next port is '{nextPort}' based on loop count {loopCount}");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, deliveryStatus, LogType.eInfo);

            return nextPort;
        }
    }
}
