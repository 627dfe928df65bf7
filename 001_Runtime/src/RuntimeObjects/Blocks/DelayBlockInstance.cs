namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    using System;

    using TELTATRA.BusinessCore.Extensions;
    using TELTATRA.BusinessCore.Factories;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Business.Interfaces;
    using TELTATRA.Dispatcher.Business.Tactic.Blocks;
    using TELTATRA.Dispatcher.Runtime.Helpers;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;
    using Resources = TELTATRA.Dispatcher.Business.Resources;

    /// <summary>
    /// Defines the <see cref="DelayBlockInstance" />.
    /// </summary>
    public class DelayBlockInstance : BlockInstanceBase
    {
        private ISleeper _sleeper;

        /// <summary>
        /// The instance of underlying Business object.
        /// </summary>
        /// <value>The block.</value>
        private IDelayBlock _block;

        /// <summary>
        /// Gets or sets the sleeper.
        /// </summary>
        /// <value>The sleeper.</value>
        public ISleeper Sleeper
        {
            get
            {
                // Creates a default Sleeper on first read unless one was assigned first, so a
                // replacement must be set before Execute runs.
                return this._sleeper ?? (this._sleeper = new Sleeper());
            }

            set
            {
                this._sleeper = value;
            }
        }

        /// <summary>
        /// Gets or sets the Delay block factory.
        /// </summary>
        /// <value>The delay block factory.</value>
        public IObjectFactory<IDelayBlock> DelayBlockFactory { get; set; } = new GenericObjectFactory<DelayBlockEdit, IDelayBlock>();

        /// <summary>
        /// Initializes new instance of DelayBlockInstance. 
        /// </summary>
        public DelayBlockInstance(ITacticBlock block)
        {
            // The "as" cast leaves _block null when the block is not an IDelayBlock; Execute then
            // logs an error and returns null instead of an out port.
            _block = block as IDelayBlock;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelayBlockInstance" /> class.
        /// </summary>
        /// <param name="blockId">The block identifier.</param>
        public DelayBlockInstance(Guid blockId)
        {
            // Field initializers have already run here, so DelayBlockFactory and _propLock are
            // set. Assigning another factory later does not refetch the block.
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
                    // Reports Guid.Empty while no business object is loaded.
                    return _block?.Id ?? Guid.Empty;
                }
            }

            set
            {
                lock (_propLock)
                {
                    // Blocks the calling thread until the fetch completes.
                    _block = DelayBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        /// <summary>
        /// The lock for synchronized access to member variables.
        /// </summary>
        private readonly object _propLock = new object();

        /// <summary>
        /// Executes the specified event data.
        /// </summary>
        /// <param name="eventData">Class which contains the defails about event.Like event id,event type</param>
        /// <param name="tacticInfo">TacticInstanceInfo</param>
		/// <returns>string</returns>
		public override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo, Action<ConnectionInfo> addNotifiedConnection, RenotificationSynchronizer synchronizer, NotificationFilterCondition notificationFilterCondition)
        {
            Logger.LogTrace();

            string blockDescription = string.Format(Resources.DispatcherStringResources.Message_DelayBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, Resources.DispatcherStringResources.Error_TacticBlockNull + blockDescription, LogType.eError);
                
                return null;
            }

            var deliveryStatus = $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}{string.Format(Resources.DispatcherStringResources.Message_DelayBlockDelaying, _block.Duration)}";
            Logger.Log(LogType.eDebug, 0,
                $"{blockDescription} DelayBlock: Delaying {_block.Duration}...");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, deliveryStatus, LogType.eInfo);

            try
            {
                // The thread leaves the synchronizer's worker count for the idle wait. The finally
                // block puts it back whether the sleep ends normally or throws, so the count stays
                // balanced.
                synchronizer.RemoveWorker();

                Sleeper.Sleep(tacticInfo.ARE, _block.Duration);
            }
            catch (Exception ex)
            {
                // A failing sleep is only logged, and the block still moves on to its out port.
                Logger.LogException(ex);
            }
            finally
            {
                synchronizer.AddWorker();
            }

            // Marks the block as passed, for example "3" becomes "3v". blockDescription was built
            // earlier, so the messages below still show the identifier without the marker.
            eventData.StrategyInfo.BlockIdentifier += "v";


            var doneStatus = $"{blockDescription}{Resources.DispatcherStringResources.WhiteCharacter_Space}{Resources.DispatcherStringResources.Message_DelayBlockDone}";
            Logger.Log(LogType.eDebug, 0, $"{blockDescription} DelayBlock: ...done.");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, doneStatus, LogType.eInfo);

            return _block.OutPort;
        }
    }
}
