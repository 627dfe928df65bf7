/*
 * Decides whether a configured time span has passed since a chosen origin time. If the current
 * time minus ElapsedTime is later than the origin, execution continues on the true port; otherwise
 * it continues on the false port. The origin is the alarm's activation time, its last state
 * change, the tactic's start time, or the current time, and every value is converted to UTC before
 * comparing. The current time comes from an ICurrentTimeProvider that can be replaced through
 * CurrentTimeProvider. As in the other block instances, the definition is passed in or fetched by
 * id in the BlockId setter, and Execute records '>' or '<' on the BlockIdentifier trail.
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
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Blocks
{
    public class TimespanDecisionBlockInstance : BlockInstanceBase
    {
        /// <summary>
        /// Gets or sets the object for providing the current time in the local timezone.
        /// </summary>
        public ICurrentTimeProvider CurrentTimeProvider
        {
            // Creates the default provider lazily on first read, so a replacement assigned before
            // Execute is the one used.
            get
            {
                return _currentTimeProvider ?? (_currentTimeProvider = new CurrentTimeProvider());
            }
            set
            {
                _currentTimeProvider = value;
            }
        }

        /// <summary>
        /// Gets the TimespanDecisionBlock factory.
        /// </summary>
        public IObjectFactory<ITimespanDecisionBlock> TimespanDecisionBlockFactory { get; set; } = new GenericObjectFactory<TimespanDecisionBlockEdit, ITimespanDecisionBlock>();

        protected override string Execute(NotificationEvent eventData, TacticInstanceInfo tacticInfo)
        {
            Logger.LogTrace(0);

            string blockMessage = string.Format(
                DispatcherStringResources.Message_TimespanDecisionBlockBlockIdentifier, eventData.StrategyInfo.BlockIdentifier);

            // No block means no origin or span to evaluate, so the error is logged and null
            // returned.
            if (_block == null)
            {
                DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                    eventData.StrategyInfo.TacticName, DispatcherStringResources.Error_TacticBlockNull + blockMessage,
                    LogType.ErrorCode);
                return null;
            }

            Logger.Log(LogType.Perf, 0, "TimespanDecisionBlock BlockIdentifier: " + eventData.StrategyInfo.BlockIdentifier);
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                eventData.StrategyInfo.TacticName, blockMessage, LogType.Normal);

            // Each origin is converted to UTC so it compares with the UTC current time;
            // ToUniversalTime treats values of kind Unspecified as local.
            DateTime originTime;
            switch (_block.Origin)
            {
                case Business.Enumerations.TimespanOrigin.EventActiveTime:
                    originTime = eventData.AlarmEvent.ActiveTime.ToUniversalTime();
                    break;
                case Business.Enumerations.TimespanOrigin.EventStateChangeTime:
                    originTime = eventData.AlarmEvent.Changes.LastStateChangeTime.ToUniversalTime();
                    break;
                case Business.Enumerations.TimespanOrigin.TacticStartTime:
                    originTime = tacticInfo.TacticStartTime.ToUniversalTime();
                    break;
                // CurrentTime and any unrecognised origin read the provider here. Origin and
                // currentTime then come from two reads of the same provider, so the false port is
                // chosen unless ElapsedTime is shorter than the gap between those reads.
                case Business.Enumerations.TimespanOrigin.CurrentTime:
                default:
                    originTime = CurrentTimeProvider.GetCurrentTime().ToUniversalTime();
                    break;
            }
            
            var currentTime = CurrentTimeProvider.GetCurrentTime().ToUniversalTime();
            // Example: origin 10:00 and ElapsedTime 15 minutes. At 10:20 the check is 10:05 >
            // 10:00, so TrueOutPort is taken. At exactly 10:15 the times are equal and
            // FalseOutPort is taken, because the comparison is strict.
            string nextPort = currentTime - _block.ElapsedTime > originTime ? _block.TrueOutPort : _block.FalseOutPort;

            // The marker follows the chosen port name: a trail 'abc' becomes 'abc>' or 'abc<'.
            eventData.StrategyInfo.BlockIdentifier += nextPort == _block.TrueOutPort ? ">" : "<";

            // The logged 'Now' comes from DateTime.Now rather than the provider. With a
            // substituted provider, the logged time can differ from the one used in the decision.
            var logMessage = blockMessage + DispatcherStringResources.WhiteCharacter_Space +
                             string.Format(DispatcherStringResources.Message_TimespanDecisionBlockNextPortInfo,
                                 nextPort, originTime, _block.Origin, _block.ElapsedTime, DateTime.Now.ToUniversalTime());

            Logger.Log(LogType.Perf, 0, $"{blockMessage} Determined next port is '{nextPort}' based on values [ Origin='{originTime}' ({_block.Origin}), ElapsedTime='{_block.ElapsedTime}', Now='{DateTime.Now.ToUniversalTime()}' ]");
            DispatcherLogger.LogTacticEvent(eventData.AlarmEvent.UniqueAlarmId,
                eventData.StrategyInfo.TacticName, logMessage, LogType.Normal);
            
            return nextPort;
        }


        /// <summary>
        /// Guards _block while BlockId reads it or the setter replaces it.
        /// </summary>
        private readonly object _propLock = new object();
        private ICurrentTimeProvider _currentTimeProvider;
        private ITimespanDecisionBlock _block;

        /// <summary>
        /// A block of another type leaves _block null, which Execute reports as an error.
        /// </summary>
        public TimespanDecisionBlockInstance(ITacticBlock block)
        {
            _block = block as ITimespanDecisionBlock;
        }

        /// <summary>
        /// Fetches through the default factory, since the property initializer runs before this
        /// body.
        /// </summary>
        public TimespanDecisionBlockInstance(Guid blockId)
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
                // Blocks until the asynchronous fetch completes and replaces the current block
                // with its result.
                lock (_propLock)
                    _block = TimespanDecisionBlockFactory.FetchAsync(value).RunSync().ValidResult;
            }
        }
        #endregion
    }
}
