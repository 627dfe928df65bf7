/*
 * Chooses between two tactic paths based on whether the alarm in the notification event is
 * currently acknowledged. The block configuration comes either from a passed tactic block or from
 * a fetch by id through the factory. Execute picks TrueOutPort for an acknowledged alarm and
 * FalseOutPort otherwise, appends a direction marker to the block identifier, logs the decision,
 * and returns the chosen port name.
 */
#region Imports

using System;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

#endregion

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    public class AckDecisionBlockInstance  : BlockInstanceBase
    {
        #region Props

        /// <summary>
        /// Read by the BlockId setter, which the Guid constructor calls; the field initializer has
        /// already run at that point.
        /// </summary>
        public IObjectFactory<IAckDecisionBlock> AckDecisionBlockFactory { get; set; } = new GenericObjectFactory<AckDecisionBlockEdit, IAckDecisionBlock>();

        #endregion

        #region Impl

        #endregion

        #region .Ctor and Fields

        private IAckDecisionBlock _block;
        private readonly object _propLock = new object();

        public AckDecisionBlockInstance(ITacticBlock block)
        {
            // A block of any other type leaves _block null, which Execute reports as an error.
            _block = block as IAckDecisionBlock;
        }

        public AckDecisionBlockInstance(Guid blockId)
        {
            // Goes through the property setter so the fetch happens under _propLock.
            BlockId = blockId;
        }
        #endregion

        #region BlockInstanceBase

        public sealed override Guid BlockId
        {
            get
            {
                lock (_propLock)
                {
                    // Guid.Empty means no configuration is loaded.
                    return _block?.Id ?? Guid.Empty;
                }
            }
            set
            {
                lock (_propLock)
                {
                    _block = AckDecisionBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        #endregion

        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace();
            var tacticBlockLogMessage = string.Format(DispatcherStringResources.Message_AckDecisionBlockBlockIdentifier,
                                                     eventData.StrategyInfo.BlockIdentifier);
            // Returns null with no marker appended, so the identifier stays unchanged.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, 
                    eventData.StrategyInfo.TacticName,
                    DispatcherStringResources.Error_TacticBlockNull + tacticBlockLogMessage, LogType.Error);
                return null;
            }
            Logger.Log($@"AckDecisionBlock BlockIdentifier: {eventData.StrategyInfo.BlockIdentifier}", LogType.Debug);

            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, tacticBlockLogMessage);

            var nextPort = eventData.AlarmEvent.State.IsAcked //isAcked
                               ? _block.TrueOutPort
                               : _block.FalseOutPort;

            // Compares port names by string value: if the chosen port equals TrueOutPort, "3"
            // becomes "3>", otherwise "3<". When both ports hold the same name, ">" is always
            // appended.
            eventData.StrategyInfo.BlockIdentifier += nextPort == _block.TrueOutPort ? ">" : "<";

            // The logged message records both the chosen port and the IsAcked value that decided
            // it.
            var message = tacticBlockLogMessage
                          + DispatcherStringResources.WhiteCharacter_Space
                          + string.Format(DispatcherStringResources.Message_DecisionBlockNextPortInfo, nextPort,
                              eventData.AlarmEvent.State.IsAcked);

            Logger.Log($@"{tacticBlockLogMessage} Determined next port is '{nextPort}' based on value '{eventData.AlarmEvent.State.IsAcked}'", LogType.Debug);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, message);

            return nextPort;
        }
    }
}
