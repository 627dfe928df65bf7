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
    /// Defines the <see cref="EndBlockInstance"/>.
    /// </summary>
    public class EndBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// The instance of underlying Business object.
        /// </summary>
        /// <value>The block.</value>
        private IEndBlock _block;

        /// <summary>
        /// Executes the specified event data.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        /// <param name="tacticInfo">The tactic info.</param>
        /// <returns></returns>
        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace();

            // The marker is appended before the description is built and before the null check.
            // Unlike the other blocks, the logged description includes the "X", and the identifier
            // changes even when no block is loaded.
            eventData.StrategyInfo.BlockIdentifier += "X";

            string blockDescription = string.Format(Resources.DispatcherStringResources.Message_EndBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, Resources.DispatcherStringResources.Error_TacticBlockNull + blockDescription, LogType.eError);
                return null;
            }

            Logger.Log(LogType.eDebug, 0, $"EndBlock BlockIdentifier: {eventData.StrategyInfo.BlockIdentifier}");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, blockDescription, LogType.eInfo);


            // An end block never names an out port; null is returned on every path.
            return null;
        }

        /// <summary>
        /// Gets or sets the End block factory.
        /// </summary>
        /// <value>The end block factory.</value>
        public IObjectFactory<IEndBlock> EndBlockFactory { get; set; } = new GenericObjectFactory<EndBlockEdit, IEndBlock>();

        /// <summary>
        /// Initializes new instance of EndBlockInstance. 
        /// </summary>
        public EndBlockInstance(ITacticBlock block)
        {
            // A block that is not an IEndBlock leaves _block null, which Execute reports as an
            // error.
            _block = block as IEndBlock;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EndBlockInstance"/> class.
        /// </summary>
        /// <param name="blockId">The block identifier.</param>
        public EndBlockInstance(Guid blockId)
        {
            // Field initializers have already run, so EndBlockFactory and _propLock exist when the
            // setter fetches the block.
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
                lock (_propLock)
                {
                    // Guid.Empty means no business object is loaded.
                    return _block?.Id ?? Guid.Empty;
                }
            }

            set
            {
                lock (_propLock)
                {
                    this._block = this.EndBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        /// <summary>
        /// The lock for synchronized access to member variables.
        /// </summary>
        private readonly object _propLock = new object();
    }
}
