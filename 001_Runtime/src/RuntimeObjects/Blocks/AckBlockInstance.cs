/*
 * Runs an acknowledgement step inside a tactic: it loads the block configuration from a passed
 * tactic block or by fetching it by id, then asks the source runtime proxy to acknowledge the
 * alarm carried by the notification event, and returns the block's single out port. The proxy and
 * standby manager are created lazily on first use unless a caller sets them beforehand, so
 * replacements must be assigned before Execute runs. In standby no ack request is sent, but the
 * out port is still returned so the tactic continues. After a request is sent, success and failure
 * are both logged and the block identifier is marked as executed.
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
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.Proxies;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

#endregion

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    public sealed class AckBlockInstance : BlockInstanceBase
    {
        #region Props

        /// <summary>
        /// Used by the Guid constructor and the BlockId setter; the initializer runs before the
        /// constructor body, so the Guid constructor already has this default, and a factory
        /// assigned later only affects later BlockId assignments.
        /// </summary>
        public IObjectFactory<IAckBlock> AckBlockFactory { get; set; } = new GenericObjectFactory<AckBlockEdit, IAckBlock>();

        #endregion

        #region Impl

        #endregion

        #region .Ctor and Fields

        private IAckBlock _block;
        private ISourceRuntimeProxy _sourceRuntimeProxy;

        /// <summary>
        /// The getter is private; if no proxy was assigned, the first Execute that reaches the ack
        /// request creates a SourceRuntimeProxy and keeps it for later calls.
        /// </summary>
        public ISourceRuntimeProxy SourceRuntimeProxy
        {
            private get { return _sourceRuntimeProxy ?? (_sourceRuntimeProxy = new SourceRuntimeProxy()); }
            set { _sourceRuntimeProxy = value; }
        }

        private IStandbyStateManager _standbyStateManager;

        /// <summary>
        /// Falls back to the shared StandbyStateManager singleton when nothing has been assigned.
        /// </summary>
        public IStandbyStateManager StandbyStateManager
        {
            private get { return _standbyStateManager ?? (_standbyStateManager = Helpers.StandbyStateManager.Singleton); }
            set { _standbyStateManager = value; }
        }

        private readonly object _propLock = new object();

        /// <summary>
        /// A block that is not an IAckBlock leaves _block null, so Execute later logs an error and
        /// returns null instead of a port.
        /// </summary>
        public AckBlockInstance(ITacticBlock block)
        {
            _block = block as IAckBlock;
        }

        public AckBlockInstance(Guid blockId)
        {
            lock (_propLock)
            {
                // Blocks the constructing thread until the asynchronous fetch completes.
                _block = AckBlockFactory.FetchAsync(blockId).RunSync().ValidResult;
            }
        }
        #endregion

        #region BlockInstanceBase

        public override Guid BlockId
        {
            get
            {
                lock (_propLock)
                {
                    // Reports Guid.Empty while no block is loaded, for example after construction
                    // from a block of another type.
                    return _block?.Id ?? Guid.Empty;
                }
            }
            set
            {
                lock (_propLock)
                {
                    // Assigning an id replaces the loaded configuration with a fresh fetch; the
                    // getter then reports the Id of whatever the fetch returned, not the assigned
                    // value itself.
                    _block = AckBlockFactory.FetchAsync(value).RunSync().ValidResult;
                }
            }
        }

        #endregion

        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace();

            // Prefix that identifies this block in every tactic log entry written below.
            var tacticBlockLogMessage = string.Format(DispatcherStringResources.Message_AckBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            // Without a configuration nothing is acknowledged and null is returned in place of a
            // port name.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, DispatcherStringResources.Error_TacticBlockNull + tacticBlockLogMessage, LogType.Error);
                return null;
            }

            Logger.Log($@"AckBlock BlockIdentifier: {eventData.StrategyInfo.BlockIdentifier}", LogType.Debug);

            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId, eventData.StrategyInfo.TacticName, tacticBlockLogMessage);

            // In standby the acknowledgement is skipped and only a warning is logged; the
            // identifier is not suffixed with "v" on this path, yet the tactic continues through
            // OutPort.
            if (!StandbyStateManager.IsActive)
            {
                DispatcherLogger.LogAckEvent(
                    LogType.Warning,
                    eventData.AlarmEvent.UniqueAlarmId,
                    DispatcherStringResources.Label_Win911Dispatcher,
                    DispatcherStringResources.Error_AckBlockAckingDisabledInStandby,
                    _block.Comment);
                return _block.OutPort;
            }

            // The dispatcher label is the actor, the block's configured comment travels with the
            // request, and AlarmId selects the alarm to acknowledge.
            var ackData = new AckRequestData
            {
                Actor = DispatcherStringResources.Label_Win911Dispatcher,
                Comment = _block.Comment,
                AlarmId = eventData.AlarmEvent.UniqueAlarmId
            };

            // The alarm id's SourceType selects which source module receives the request.
            var sourceTypeId = eventData.AlarmEvent.UniqueAlarmId.SourceType;
            // Waits synchronously for the source module's answer before deciding which entries to
            // log.
            var ackResult = SourceRuntimeProxy.RequestAck(ackData, sourceTypeId).RunSync();

            if (ackResult.Succeeded)
            {
                Logger.Log(tacticBlockLogMessage + $" Acknowledgement request was delivered to Source module.");
                DispatcherLogger.LogAckEvent(LogType.Information, ackData.AlarmId, ackData.Actor, null, ackData.Comment);
                DispatcherLogger.LogTacticEvent(
                    eventData.AlarmEvent.UniqueAlarmId,
                    eventData.StrategyInfo.TacticName,
                    tacticBlockLogMessage + DispatcherStringResources.Message_AckBlockSuccess);
            }
            else
            {
                // Failure text is the block prefix, a space, the resource message, then the error
                // reported by the result.
                var errorMessage = tacticBlockLogMessage + DispatcherStringResources.WhiteCharacter_Space + DispatcherStringResources.Message_UnableToAckViaAckBlock + ackResult.Error;
                Logger.Log($@"{tacticBlockLogMessage} Unable to acknowledge via ack block - alarm may already be acknowledged or an error might have occured: {ackResult.Error}", LogType.Warning);
                DispatcherLogger.LogAckEvent(LogType.Warning, ackData.AlarmId, ackData.Actor, errorMessage, ackData.Comment);
                DispatcherLogger.LogTacticEvent(
                    eventData.AlarmEvent.UniqueAlarmId,
                    eventData.StrategyInfo.TacticName,
                    errorMessage, LogType.Warning);
            }
            // Runs for both success and failure, so an identifier such as "3" becomes "3v"
            // whenever the request was actually sent.
            eventData.StrategyInfo.BlockIdentifier += "v"; //mark this block as executed.
            return _block.OutPort;
        }
    }
}
