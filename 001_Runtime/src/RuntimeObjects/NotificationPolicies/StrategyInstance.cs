/*
 * Runs one notification policy against one alarm. It builds timer and state triggers from the
 * policy collection and wraps the alarm data in a synchronized event. It then turns the trigger
 * results into actions: starting, restarting or stopping tactics, renotifying, acknowledging at
 * the source, or stopping the whole strategy. The constructor evaluates the triggers once with
 * isNew set. Update and the timer callbacks then feed further actions into DoAction under the
 * shared _lock. Once IsStopped is set, DoAction ignores every action, and Update still stores new
 * alarm data but no longer broadcasts or evaluates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Enumerations;
using TELTATRA.Dispatcher.Business.NotificationPolicy;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.Broadcasting;
using TELTATRA.Dispatcher.Runtime.Cache;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.Proxies;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Triggers;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies
{
    /// <summary>
    /// Holds the triggers, the tactic manager and the current alarm event for one strategy run;
    /// disposal releases the event, the triggers and the tactics.
    /// </summary>
    public class StrategyInstance : IDisposable
    {
        /// <summary>
        /// Guards alarm updates, trigger evaluation from Update, timer callbacks and Stop. C# lock
        /// is re-entrant, so Stop and StopAllTriggers can take it again while DoAction already
        /// holds it on the same thread.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Filled by InitializeTriggers for the two time-based conditions; each entry calls back
        /// into TimerTriggerTriggered.
        /// </summary>
        private readonly List<TimerTrigger> _timerTriggers = new List<TimerTrigger>();
        /// <summary>
        /// Filled by InitializeTriggers for every other set condition; polled by EvaluateTriggers
        /// on each evaluation.
        /// </summary>
        private readonly List<StateTrigger> _stateTriggers = new List<StateTrigger>();
        /// <summary>
        /// Stays null when InitializeAlarmEvent is given null, and is set back to null by Dispose;
        /// most members read it without a null check.
        /// </summary>
        private SynchronizedAlarmEvent _alarmEvent;
        private TacticManager _tacticManager;
        private ISourceRuntimeProxy _sourceRuntimeProxy;
        private IStandbyStateManager _standbyStateManager;
        private ILogger _logger;

        /// <summary>
        /// Order matters. Initialize creates the tactic manager, because the trigger lists are
        /// still empty and _alarmEvent is null at that point. The triggers and the alarm event must
        /// exist before EvaluateTriggers runs.
        /// </summary>
        public StrategyInstance(AlarmEvent eventData, NotificationPolicyInfo notificationPolicyInfo, IDispatcherLogger logger)
        {
            NotificationPolicyInfo = notificationPolicyInfo;
            DispatcherLogger = logger;

            Initialize();
            InitializeTriggers();
            InitializeAlarmEvent(eventData);

            var logged = DispatcherLogger.LogStrategyStart(eventData.UniqueAlarmId, NotificationPolicyInfo.Name, eventData.Alarm.Name, eventData.Condition.Name, eventData.Labels);

            // A failed start log only writes an error; construction and the first evaluation still
            // go ahead.
            if (!logged)
                Logger.Log(LogType.Error, 0, "Unable to log event to Event database. Check database permissions. No event will be logged, but progress will continue.");
            // The first evaluation passes isNew as true, so transition-only conditions are dropped
            // and the initial-state stop checks apply.
            EvaluateTriggers(true);
        }

        public bool IsStopped { get; private set; }

        public NotificationPolicyInfo NotificationPolicyInfo { get; set; }


        /// <summary>
        /// Defaults to the shared broadcast manager; the setter lets another implementation be
        /// supplied.
        /// </summary>
        public IBroadcastManager BroadcastManager { get; set; } = Broadcasting.BroadcastManager.Singleton;

        public IDispatcherLogger DispatcherLogger { get; set; }

        /// <summary>
        /// Created on first read when nothing was assigned; the getter is private, so only this
        /// class uses it.
        /// </summary>
        public ISourceRuntimeProxy SourceRuntimeProxy { private get { return _sourceRuntimeProxy ?? (_sourceRuntimeProxy = new Proxies.SourceRuntimeProxy()); } set { _sourceRuntimeProxy = value; } }

        /// <summary>
        /// Falls back to the shared standby manager on first read; RunActionForAck consults it
        /// before any acknowledgement.
        /// </summary>
        public IStandbyStateManager StandbyStateManager { private get { return _standbyStateManager ?? (_standbyStateManager = Helpers.StandbyStateManager.Singleton); } set { _standbyStateManager = value; } }

        /// <summary>
        /// Lazily creates a RuntimeLogger the first time it is read if none was assigned.
        /// </summary>
        public ILogger Logger { protected get { return _logger ?? (_logger = new RuntimeLogger()); } set { _logger = value; } }

        /// <summary>
        /// Dereferences _alarmEvent directly, so it throws once Dispose has cleared the event.
        /// </summary>
        public AlarmEvent AlarmEventSnapshot => _alarmEvent.GetAlarmEventSnapshot();

        /// <summary>
        /// EvaluateTriggers refuses to run unless both the policy info and its collection are
        /// present.
        /// </summary>
        public bool IsValid => NotificationPolicyInfo != null && NotificationPolicyInfo.PolicyCollection != null;

        /// <summary>
        /// Safe to call again later: it re-initializes existing timer triggers, the tactic manager
        /// and the alarm event instead of recreating them.
        /// </summary>
        public void Initialize()
        {
            foreach (var timerTrigger in _timerTriggers)
            {
                timerTrigger.Initialize();
            }
            if (_tacticManager == null)
                _tacticManager = new TacticManager();
            else
                _tacticManager.Initialize();
            _alarmEvent?.Initialize();
        }

        /// <summary>
        /// Appends to the lists without clearing them, so each call adds another set of triggers.
        /// Null policies and NotSet conditions are skipped.
        /// </summary>
        internal void InitializeTriggers()
        {
            if (NotificationPolicyInfo.PolicyCollection == null)
                return;

            foreach (var policy in NotificationPolicyInfo.PolicyCollection.Where(policy => policy != null && policy.Condition != StrategyPolicyCondition.NotSet))
            {
                // Only activation-time-exceeded and automatic renotification become timers; every
                // other condition is a state trigger.
                if (policy.Condition == StrategyPolicyCondition.StrategyActivationTimeExceeded ||
                    policy.Condition == StrategyPolicyCondition.AutomaticRenotificationOccurs)
                {
                    var timerTrigger = new TimerTrigger(policy);
                    timerTrigger.TimerTriggered += TimerTriggerTriggered;
                    _timerTriggers.Add(timerTrigger);
                }
                else
                    _stateTriggers.Add(new StateTrigger(policy));
            }
        }

        /// <summary>
        /// A null eventData leaves _alarmEvent unchanged. Labels are resolved before wrapping, so
        /// the synchronized event holds the cached label infos.
        /// </summary>
        internal void InitializeAlarmEvent(AlarmEvent eventData)
        {
            lock (_lock)
            {
                if (eventData == null)
                    return;

                UpdateLabels(ref eventData);
                _alarmEvent = new SynchronizedAlarmEvent(eventData);
            }
        }

        /// <summary>
        /// Takes _lock after logging. It refreshes labels, hands the data to the synchronized event
        /// and uses that call's result to decide whether to broadcast and re-evaluate the triggers.
        /// </summary>
        public void Update(AlarmEvent eventData)
        {
            Logger.LogTrace();
            Logger.Log(LogType.Verbose, 0,
                "Updating Strategy [" + NotificationPolicyInfo.Name + "] for Alarm ID [" + eventData.UniqueAlarmId.AlarmLifetimeId + "]");

            lock (_lock)
            {
                UpdateLabels(ref eventData);
                // Runs before the IsStopped check, so a stopped strategy still keeps its alarm
                // data current.
                var shouldEvaluateTriggers = _alarmEvent.Update(eventData);

                if (IsStopped)
                {
                    Logger.Log(LogType.Verbose, 0,
                        "The current Strategy is in the Stopped state and Triggers will not be evaluated");
                    return;
                }

                if (shouldEvaluateTriggers)
                {
                    // Broadcasts the label-resolved data before the triggers are evaluated, so the
                    // broadcast happens even if an action then stops the strategy.
                    BroadcastManager.ProcessNotification(new Runtime.Broadcasting.Broadcast
                    { AlarmEvent = eventData, StrategyId = NotificationPolicyInfo.StrategyId });
                    // isNew false enables the transition conditions and the
                    // RestartTactic-to-ReNotify rewrite in EvaluateTriggers.
                    EvaluateTriggers(false);
                    return;
                }

                Logger.Log(LogType.Verbose, 0, "New AlarmEvent data does not require the evaluation of Triggers");
            }
        }

        /// <summary>
        /// Only the first call expires the broadcast, stops the timers and stops the tactics. Every
        /// call, including later ones, marks the strategy archivable. Exceptions are logged and
        /// swallowed.
        /// </summary>
        public void Stop()
        {
            Logger.LogTrace();
            try
            {
                lock (_lock)
                {
                    if (!IsStopped)
                    {
                        IsStopped = true;
                        BroadcastManager.ExpireNotification(AlarmEventSnapshot.UniqueAlarmId);
                        StopAllTriggers();
                        _tacticManager.StopAllTactics();
                    }
                    // Sits outside the IsStopped check, so repeated Stop calls mark the same alarm
                    // archivable again.
                    var alarmId = _alarmEvent.GetAlarmEventSnapshot().UniqueAlarmId;

                    DispatcherLogger.MarkStrategyArchivable(alarmId);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Passes straight to the tactic manager without taking _lock.
        /// </summary>
        public void ExpireAlarm(UniqueAlarmId alarmId)
        {
            Logger.LogTrace();
            _tacticManager.ExpireAlarm(alarmId);
        }

        /// <summary>
        /// Passes straight to the tactic manager without taking _lock.
        /// </summary>
        public void InvalidateAlarm(UniqueAlarmId alarmId)
        {
            Logger.LogTrace();
            _tacticManager.InvalidateAlarm(alarmId);
        }

        /// <summary>
        /// True when there is no event, snapshot or state, or when the alarm is inactive and
        /// acknowledged. For example, IsActive false and IsAcked true gives true, while active and
        /// acked gives false.
        /// </summary>
        public bool IsTerminalState()
        {
            var alarm = _alarmEvent?.GetAlarmEventSnapshot();
            return alarm?.State == null || (!alarm.State.IsActive && alarm.State.IsAcked);
        }

        /// <summary>
        /// Adds the connection to the tactic manager's notified connections.
        /// </summary>
        public void SubscribeRenotifications(ConnectionInfo connection)
        {
            _tacticManager.AddNotifiedConnection(connection);
        }

        /// <summary>
        /// Rebuilds eventData.Labels in place. It collects the label ids, empties the list and
        /// refills it with whatever LabelCache returns for those ids. The object is mutated, not
        /// replaced.
        /// </summary>
        private void UpdateLabels(ref AlarmEvent eventData)
        {
            Logger.LogTrace();
            var labelIds = eventData.Labels.Select(o => o.Id).ToList();
            eventData.Labels.Clear();

            var labelInfos = LabelCache.Singleton.GetLabelInfos(labelIds);
            foreach (var labelInfo in labelInfos)
                eventData.Labels.Add(labelInfo);
        }

        /// <summary>
        /// Writes an alarm status row on first evaluation, or when the active, acked or suppressed
        /// flag changed.
        /// </summary>
        private void LogStateChange(AlarmEvent alarmEvent, bool isNew)
        {
            if ((alarmEvent.Changes.ChangeActive || alarmEvent.Changes.ChangeAcked || alarmEvent.Changes.ChangeSuppressed) || isNew)
            {
                DispatcherLogger.LogAlarmStatus(alarmEvent.UniqueAlarmId, alarmEvent.State.IsActive, alarmEvent.State.IsAcked, alarmEvent.State.IsSuppressed);
            }
        }

        /// <summary>
        /// Works on one snapshot. It first checks for an early stop, then collects one optional
        /// action per state trigger, filters the actions by the new/update rules, logs a source
        /// acknowledgement, then sorts the actions and runs them.
        /// </summary>
        private void EvaluateTriggers(bool isNew)
        {
            Logger.LogTrace();

            if (!IsValid)
            {
                Logger.Log(LogType.Critical, 0, "This StrategyInstance is not in a valid state.");
                return;
            }

            var alarm = _alarmEvent.GetAlarmEventSnapshot();
            if (alarm == null)
                return;

            // On first evaluation of a suppressed alarm, a Suppressed trigger whose action stops
            // the tactics or exits ends the strategy at once. This happens before any status
            // logging.
            if (isNew && alarm.State.IsSuppressed &&
                _stateTriggers.Any(a => a.TriggerAction.Trigger == StrategyPolicyCondition.Suppressed &&
                                        (a.TriggerAction.Value == StrategyPolicyAction.StopAllTactics ||
                                         a.TriggerAction.Value == StrategyPolicyAction.StopTacticActionAndExit))
                )
            {
                Stop();
                return;
            }

            LogStateChange(alarm, isNew);

            // Each state trigger returns an action or null; the nulls are discarded.
            var actions = _stateTriggers
                .Select(trigger => trigger.UpdateActionBasedOnTriggers(alarm, isNew))
                .Where(result => result != null).ToList();

            if (isNew)
            {
                // Transition conditions have no prior state on first evaluation, so they are
                // removed here; the checks below add stop actions from the current state instead.
                actions.RemoveAll(o => o.Trigger == StrategyPolicyCondition.Reactivated ||
                                       o.Trigger == StrategyPolicyCondition.Unacknowledged ||
                                       o.Trigger == StrategyPolicyCondition.Suppressed ||
                                       o.Trigger == StrategyPolicyCondition.Unsuppressed);

                // Adds an exit action when any policy asks for it and the current state already
                // matches. For example, a new alarm that is inactive and acked with
                // PolicyStopsStrategyOnTermination adds AlarmInactiveAndAcknowledged.
                if (_stateTriggers.Any(t => t.PolicyStopsStrategyOnTermination) &&
                    !alarm.State.IsActive && alarm.State.IsAcked)
                    actions.Add(new Action(StrategyPolicyAction.StopTacticActionAndExit, null, StrategyPolicyCondition.AlarmInactiveAndAcknowledged, $"{StrategyPolicyCondition.AlarmInactiveAndAcknowledged}"));

                if (_stateTriggers.Any(t => t.PolicyStopsStrategyOnInactivation) && !alarm.State.IsActive)
                    actions.Add(new Action(StrategyPolicyAction.StopTacticActionAndExit, null, StrategyPolicyCondition.Inactive, $"{StrategyPolicyCondition.Inactive}"));
                if (_stateTriggers.Any(t => t.PolicyStopsStrategyOnAcknowledgement) && alarm.State.IsAcked)
                    actions.Add(new Action(StrategyPolicyAction.StopTacticActionAndExit, null, StrategyPolicyCondition.Acknowledged, $"{StrategyPolicyCondition.Acknowledged}"));
                if (_stateTriggers.Any(t => t.PolicyStopsStrategyOnSuppressed) && alarm.State.IsSuppressed)
                    actions.Add(new Action(StrategyPolicyAction.StopTacticActionAndExit, null, StrategyPolicyCondition.Suppressed, $"{StrategyPolicyCondition.Suppressed}"));
                if (_stateTriggers.Any(t => t.PolicyStopsStrategyOnUnsuppressed) && !alarm.State.IsSuppressed)
                    actions.Add(new Action(StrategyPolicyAction.StopTacticActionAndExit, null, StrategyPolicyCondition.Unsuppressed, $"{StrategyPolicyCondition.Unsuppressed}"));
                // An Acknowledge action on Inactive for an alarm that is already inactive removes
                // every Active-triggered action.
                if (actions.Any(r => r.Value == StrategyPolicyAction.Acknowledge && r.Trigger == StrategyPolicyCondition.Inactive) && !alarm.State.IsActive)
                {
                    actions.RemoveAll(o => o.Trigger == StrategyPolicyCondition.Active);
                }
                // Any exit action wins on first evaluation: every other action is dropped.
                if (actions.Any(o => o.Value == StrategyPolicyAction.StopTacticActionAndExit))
                {
                    actions.RemoveAll(o => o.Value != StrategyPolicyAction.StopTacticActionAndExit);
                }
            }
            else if (actions.Any(o => o.Value == StrategyPolicyAction.StopTacticActionAndExit))
            {
                // On updates that exit, only the first RestartTactic found is turned into a
                // ReNotify with the same tactic and trigger. The filter below then removes the
                // RestartTactic itself.
                var action = actions.Find(o => o.Value == StrategyPolicyAction.RestartTactic);
                if (action != null)
                {
                    var newAction = new Action(StrategyPolicyAction.ReNotify, action.TacticId, action.Trigger, action.TriggerDescription);
                    actions.Add(newAction);
                }

                // Keeps only ReNotify, Acknowledge and exit actions, so tactics are not started or
                // stopped just before the strategy exits.
                actions.RemoveAll(o => o.Value != StrategyPolicyAction.ReNotify && o.Value != StrategyPolicyAction.Acknowledge && o.Value != StrategyPolicyAction.StopTacticActionAndExit);
            }

            // Logs an acknowledgement that arrived from the source, attributed to the alarm's
            // actor plus the via-source suffix.
            if (alarm.Changes.ChangeAcked && alarm.State.IsAcked)
                DispatcherLogger.LogAckEvent(LogType.Information, alarm.UniqueAlarmId, alarm.Actor + DispatcherStringResources.Message_ViaSource, null, alarm.Comment);

            // The run order comes from Action's own comparison.
            actions.Sort();
            // DoAction returns early once IsStopped is set, so actions sorted after an executed
            // exit do nothing.
            foreach (var action in actions)
                DoAction(action);
        }

        /// <summary>
        /// Timer callbacks take _lock so they cannot interleave with Update or EvaluateTriggers
        /// called from Update.
        /// </summary>
        private void TimerTriggerTriggered(object sender, TimerTriggerEventArgs e)
        {
            Logger.LogTrace();
            lock (_lock)
            {
                DoAction(e.TriggerAction);
            }
        }

        /// <summary>
        /// Ignores null actions and anything after Stop. Each case logs a policy event and then
        /// calls the tactic manager, Stop or the acknowledgement path. Any exception is logged and
        /// swallowed, so the caller's loop continues.
        /// </summary>
        private void DoAction(Action action)
        {
            Logger.LogTrace();
            if (action == null || IsStopped)
                return;

            try
            {
                var alarmEvent = _alarmEvent.GetAlarmEventSnapshot();
                var uniqueAlarmId = alarmEvent.UniqueAlarmId;

                // For example, an acked active alarm with NotifyAckedEventsForVoice false gives
                // false; an unacked active alarm gives true whatever the flags are.
                var shouldNotifyVoice = (!alarmEvent.State.IsAcked || NotificationPolicyInfo.NotifyAckedEventsForVoice) &&
                                      (alarmEvent.State.IsActive || NotificationPolicyInfo.NotifyInactiveEventsForVoice);

                string description;

                switch (action.Value)
                {
                    case StrategyPolicyAction.StartTactic:
                        DispatcherLogger.LogStrategyPolicyEvent(uniqueAlarmId, action.TriggerDescription, GetActionDescription(action));
                        // Passes the synchronized event itself rather than a snapshot, unlike
                        // ReNotify.
                        _tacticManager.StartTactic(action.TacticId, _alarmEvent, NotificationPolicyInfo.Name,
                            NotificationPolicyInfo.NotificationFilterCondition);
                        break;

                    case StrategyPolicyAction.RestartTactic:
                        DispatcherLogger.LogStrategyPolicyEvent(uniqueAlarmId, action.TriggerDescription, GetActionDescription(action));
                        _tacticManager.RestartTactic(action.TacticId, _alarmEvent, NotificationPolicyInfo.Name,
                            NotificationPolicyInfo.NotificationFilterCondition);
                        break;

                    case StrategyPolicyAction.StopTactic:
                        DispatcherLogger.LogStrategyPolicyEvent(uniqueAlarmId, action.TriggerDescription, GetActionDescription(action));
                        _tacticManager.StopTactic(action.TacticId, null);
                        break;

                    case StrategyPolicyAction.StopAllTactics:
                        // TryGetValue leaves description null when the action has no friendly
                        // text, and the event is logged with that null.
                        LocalizationHelper.FriendlyDic.TryGetValue(StrategyPolicyAction.StopAllTactics, out description);
                        DispatcherLogger.LogStrategyPolicyEvent(uniqueAlarmId, action.TriggerDescription, description);
                        _tacticManager.StopAllTactics();
                        break;

                    case StrategyPolicyAction.ReNotify:
                        LocalizationHelper.FriendlyDic.TryGetValue(StrategyPolicyAction.ReNotify, out description);
                        DispatcherLogger.LogStrategyPolicyEvent(uniqueAlarmId, action.TriggerDescription, description);
                        _tacticManager.ReNotify(_alarmEvent.GetAlarmEventSnapshot(), NotificationPolicyInfo.Name,
                            shouldNotifyVoice, NotificationPolicyInfo.NotificationFilterCondition);
                        break;

                    case StrategyPolicyAction.StopTacticActionAndExit:
                        LocalizationHelper.FriendlyDic.TryGetValue(StrategyPolicyAction.StopTacticActionAndExit, out description);
                        DispatcherLogger.LogStrategyPolicyEvent(uniqueAlarmId, action.TriggerDescription, description);
                        // Marks the alarm archivable here, and Stop marks it again.
                        DispatcherLogger.MarkStrategyArchivable(uniqueAlarmId);
                        Stop();
                        break;

                    case StrategyPolicyAction.Acknowledge:
                        LocalizationHelper.FriendlyDic.TryGetValue(StrategyPolicyAction.Acknowledge, out description);
                        DispatcherLogger.LogStrategyPolicyEvent(uniqueAlarmId, action.TriggerDescription, description);
                        // The dispatcher is the actor and the comment is empty.
                        var ackRequestData = new AckRequestData
                        {
                            Actor = DispatcherStringResources.Label_Win911Dispatcher,
                            AlarmId = _alarmEvent.GetAlarmEventSnapshot().UniqueAlarmId,
                            Comment = string.Empty
                        };
                        RunActionForAck(ackRequestData, description);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// In standby it only logs a blocked acknowledgement. Otherwise it calls the source
        /// synchronously through RunSync, blocking the caller while _lock may be held, and logs the
        /// success or the error text from the source.
        /// </summary>
        private void RunActionForAck(AckRequestData ackRequestData, string actionDescription)
        {
            if (!StandbyStateManager.IsActive)
            {
                DispatcherLogger.LogAckEvent(LogType.Error, ackRequestData.AlarmId, DispatcherStringResources.Label_Win911Dispatcher, DispatcherStringResources.Error_AckBlockAckingDisabledInStandby, null);
                return;
            }
            var genericResult = SourceRuntimeProxy.RequestAck(ackRequestData, ackRequestData.AlarmId.SourceType).RunSync();

            if (genericResult.Succeeded)
            {
                Logger.Log(LogType.Verbose, 0, actionDescription + " Acknowledgement request was delivered to Source module.");
                DispatcherLogger.LogAckEvent(LogType.Information, ackRequestData.AlarmId, ackRequestData.Actor, null, ackRequestData.Comment);
            }
            else
            {
                var message = actionDescription + DispatcherStringResources.WhiteCharacter_Space + DispatcherStringResources.Message_UnableToAckViaAckBlock + genericResult.Error; 
                Logger.Log(LogType.Error, 0, "Unable to acknowledge via ack block - alarm may already be acknowledged or an error might have occured: " + genericResult.Error);
                DispatcherLogger.LogAckEvent(LogType.Error, ackRequestData.AlarmId, ackRequestData.Actor, message, ackRequestData.Comment);
            }
        }

        /// <summary>
        /// Produces text such as "StartTactic (name)", with the name from GetTacticName.
        /// </summary>
        private string GetActionDescription(Action action)
        {
            return $"{action.Value} ({GetTacticName(action.TacticId)})";
        }

        /// <summary>
        /// Synchronized locks on this instance, separately from _lock, for the duration of the
        /// lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private string GetTacticName(Guid id)
        {
            // Checks BasicTacticCache first, then TacticCache, and falls back to the default
            // tactic text when both give null or empty.
            var name = BasicTacticCache.Singleton.GetName(id);

            if (!string.IsNullOrEmpty(name))
                return name;

            name = TacticCache.Singleton.GetName(id);
            if (!string.IsNullOrEmpty(name))
                return name;

            return DispatcherStringResources.Message_DefaultTactic;
        }

        /// <summary>
        /// Called from Stop while _lock is already held; the re-entrant lock makes the nested
        /// acquisition succeed.
        /// </summary>
        private void StopAllTriggers()
        {
            lock (_lock)
            {
                Logger.LogTrace();
                foreach (var timerTrigger in _timerTriggers)
                {
                    timerTrigger.Stop();
                }
            }
        }

        /// <summary>
        /// Standard dispose pattern; no finalizer is declared here, but suppressing the finalizer
        /// covers derived types.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does not call Stop, so nothing is expired or marked archivable. After this, members that
        /// read _alarmEvent or _tacticManager, such as Stop, DoAction and AlarmEventSnapshot, throw
        /// on the nulls set here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_alarmEvent != null)
            {
                _alarmEvent.Dispose();
                _alarmEvent = null;
            }

            _stateTriggers?.Clear();

            if (_timerTriggers != null)
            {
                foreach (var timerTrigger in _timerTriggers.Where(timerTrigger => timerTrigger != null))
                    timerTrigger.Dispose();

                _timerTriggers.Clear();
            }

            if (_tacticManager != null)
            {
                _tacticManager.Dispose();
                _tacticManager = null;
            }
        }
    }
}
