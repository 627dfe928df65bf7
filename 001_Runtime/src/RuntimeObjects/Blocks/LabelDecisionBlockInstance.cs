/*
 * Chooses between two tactic paths based on whether the alarm carries the label configured on the
 * block. The configuration is loaded from a passed tactic block or fetched by id through the
 * factory. Execute compares each label id on the alarm with the block's AssociatedLabel. If the
 * block has no usable label, it logs a warning and takes the true path. Either way it appends ">"
 * or "<" to the block identifier and logs the chosen port.
 */
#region Imports

using System;
using System.Linq;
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
    public class LabelDecisionBlockInstance : BlockInstanceBase
    {
        #region Props

        /// <summary>
        /// Used by the BlockId setter, which the Guid constructor calls after this initializer has
        /// run.
        /// </summary>
        public IObjectFactory<ILabelDecisionBlock> LabelDecisionBlockFactory { get; set; } = new GenericObjectFactory<LabelDecisionBlockEdit, ILabelDecisionBlock>();

        #endregion

        #region Impl

        #endregion

        #region .Ctor and Fields

        private ILabelDecisionBlock _block;
        private readonly object _propLock = new object();

        public LabelDecisionBlockInstance(ITacticBlock block)
        {
            // A block that is not an ILabelDecisionBlock leaves _block null, and Execute then
            // returns null.
            _block = block as ILabelDecisionBlock;
        }

        public LabelDecisionBlockInstance(Guid blockId)
        {
            // Uses the property setter so the fetch runs under _propLock.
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
                    // Guid.Empty means no block is loaded.
                    return _block?.Id ?? Guid.Empty;
                }
            }
            set
            {
                lock (_propLock)
                {
                    _block = LabelDecisionBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        #endregion

        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace();
            var tacticBlockLogMessage = string.Format(DispatcherStringResources.Message_LabelDecisionBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);
            // A missing configuration yields null and leaves the identifier untouched.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, DispatcherStringResources.Error_TacticBlockNull + tacticBlockLogMessage, LogType.Error);
                return null;
            }
            Logger.Log($@"LabelDecisionBlock BlockIdentifier: {eventData.StrategyInfo.BlockIdentifier}", LogType.Debug);

            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, tacticBlockLogMessage);

            string nextPort;
            //Hack to make all previous Label Decision blocks execute the true path. (Guid.Empty was the default for ConditionalKey at one point.)
            if (_block.AssociatedLabel == null || Guid.Empty.Equals(_block.AssociatedLabel.LabelId))
            {
                // The warning goes both to the trace log and to the tactic log of this alarm, and
                // then the true path is taken.
                var error =
                    string.Format(DispatcherStringResources.Error_LabelInvalidForDecisionBlock,
                        eventData.StrategyInfo.TacticName);

                Logger.Log($@"A Label Decision Block in the Tactic '{eventData.StrategyInfo.TacticName}' does not appear to be associated with a valid label and will default to executing the true path. Please check your tactic configuration.", LogType.Warning);
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,eventData.StrategyInfo.TacticName, tacticBlockLogMessage + DispatcherStringResources.WhiteCharacter_Space + error, LogType.Warning);

                // A missing label and an empty label id lead to the same result.
                nextPort = _block.TrueOutPort;
            }
            else
            {
                // The true path is taken when any label on the alarm has a matching Id; an alarm
                // with no labels takes the false path.
                nextPort = eventData.AlarmEvent.Labels.Any(o => o.Id.Equals(_block.AssociatedLabel.LabelId))
                               ? _block.TrueOutPort
                               : _block.FalseOutPort;
            }

            // The marker compares by string value with TrueOutPort, so if both ports share a name
            // the marker is ">" even when the label was absent.
            eventData.StrategyInfo.BlockIdentifier += nextPort == _block.TrueOutPort ? ">" : "<";

            // Unlike the other decision blocks, only the port is logged, because no single flag
            // decided it.
            var message = tacticBlockLogMessage
                          + DispatcherStringResources.WhiteCharacter_Space
                          + string.Format(DispatcherStringResources.Message_LabelDecisionBlockNextPortInfo, nextPort);
            
            Logger.Log($@"{tacticBlockLogMessage} Determined next port is '{nextPort}' based on current labels", LogType.Debug);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, message);

            return nextPort;
        }
    }
}
