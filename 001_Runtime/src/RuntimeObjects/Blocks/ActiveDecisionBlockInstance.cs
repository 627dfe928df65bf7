/*
 * Chooses between two tactic paths based on whether the alarm in the notification event is
 * currently active. The configuration is taken from a passed tactic block or fetched by id through
 * the factory under a lock. Execute returns TrueOutPort for an active alarm and FalseOutPort
 * otherwise, and it appends ">" or "<" to the block identifier so the route taken can be seen. It
 * then logs the port and the deciding value to the tactic log.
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
    public class ActiveDecisionBlockInstance : BlockInstanceBase
    {
        #region Props

        /// <summary>
        /// Consulted by the BlockId setter, which the Guid constructor invokes; the initializer has
        /// already set this default by then.
        /// </summary>
        public IObjectFactory<IActiveDecisionBlock> ActiveDecisionBlockFactory { get; set; } = new GenericObjectFactory<ActiveDecisionBlockEdit, IActiveDecisionBlock>();

        #endregion

        #region Impl

        #endregion

        #region .Ctor and Fields

        private IActiveDecisionBlock _block;
        private readonly object _propLock = new object();

        public ActiveDecisionBlockInstance(ITacticBlock block)
        {
            // If the passed block is not an IActiveDecisionBlock, _block stays null and Execute
            // returns null.
            _block = block as IActiveDecisionBlock;
        }

        public ActiveDecisionBlockInstance(Guid blockId)
        {
            // Routed through the setter so loading shares the same lock as later reads.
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
                    // Guid.Empty signals that no configuration is loaded.
                    return _block?.Id ?? Guid.Empty;
                }
            }
            set
            {
                lock (_propLock)
                {
                    _block = ActiveDecisionBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        #endregion

        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace();
            var tacticBlockLogMessage = string.Format(DispatcherStringResources.Message_ActiveDecisionBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);
            // With no configuration no path is chosen: null is returned and the identifier is left
            // unchanged.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, DispatcherStringResources.Error_TacticBlockNull + tacticBlockLogMessage, LogType.Error);
                return null;
            }
            Logger.Log($@"Tactic Block cannot be executed. Block configuration is corrupt or failed to load from application server. See Dispatcher exception logs for additional details. ActiveDecisionBlock BlockIdentifier: {eventData.StrategyInfo.BlockIdentifier}", LogType.Debug);

            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, tacticBlockLogMessage);

            var nextPort = eventData.AlarmEvent.State.IsActive
                               ? _block.TrueOutPort
                               : _block.FalseOutPort;

            // The marker follows string equality with TrueOutPort; for example, an identifier "5"
            // with an active alarm becomes "5>". If both ports share one name, the result is
            // always ">".
            eventData.StrategyInfo.BlockIdentifier += nextPort == _block.TrueOutPort ? ">" : "<";

            // The message pairs the chosen port with the IsActive value that selected it.
            var message = tacticBlockLogMessage
                          + DispatcherStringResources.WhiteCharacter_Space
                          + string.Format(DispatcherStringResources.Message_DecisionBlockNextPortInfo, nextPort,
                              eventData.AlarmEvent.State.IsActive);
            
            Logger.Log($@"{tacticBlockLogMessage} Determined next port is '{nextPort}' based on value '{eventData.AlarmEvent.State.IsActive}'", LogType.Debug);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, message);

            return nextPort;
        }
    }
}
