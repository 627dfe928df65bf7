/*
 * Decides whether an alarm event update fires a strategy policy's action, based on the policy's
 * state condition and on the change flags and current state carried by the event.
 * UpdateActionBasedOnTriggers first checks the condition through IsTriggered. It then returns
 * either the action prepared by the base class or, for any-state-change policies, a new action
 * whose label lists which changes occurred.
 */
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Business.Enumerations;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Triggers
{
	internal class StateTrigger : TriggerBase
	{
		private IDispatcherLogger _dispatcherLogger;
		/// <summary>
		/// The logger is created lazily on first read when nothing has been assigned.
		/// </summary>
		public IDispatcherLogger DispatcherLogger { get => this._dispatcherLogger ?? (this._dispatcherLogger = new DispatcherLogger()); set => this._dispatcherLogger = value; }

		/// <summary>
		/// Each of these flags is true only when the configured action is Stop and the policy
		/// condition is the one compared in that property.
		/// </summary>
		public bool PolicyStopsStrategyOnTermination { get => StrategyPolicyAction.Stop == TriggerAction.Value && StrategyPolicyCondition.Terminal == Policy.Condition; }

		public bool PolicyStopsStrategyOnInactivation { get => StrategyPolicyAction.Stop == TriggerAction.Value && StrategyPolicyCondition.Inactive == Policy.Condition; }

		public bool PolicyStopsStrategyOnAcknowledgement { get => StrategyPolicyAction.Stop == TriggerAction.Value && StrategyPolicyCondition.Acked == Policy.Condition; }

		public bool PolicyStopsStrategyOnSuppressed { get => StrategyPolicyAction.Stop == TriggerAction.Value && StrategyPolicyCondition.Suppressed == Policy.Condition; }

		public bool PolicyStopsStrategyOnUnsuppressed { get => StrategyPolicyAction.Stop == TriggerAction.Value && StrategyPolicyCondition.Unsuppressed == Policy.Condition; }

		public StateTrigger(Business.NotificationPolicy.IStrategyPolicy policy) : base(policy)
		{
		}

		internal Action UpdateActionBasedOnTriggers(AlarmEvent eventData, bool isNew)
		{
			var isTriggered = IsTriggered(eventData, isNew);

			if (!isTriggered)
				return null;

			// Every condition except AnyStateChange returns the same TriggerAction object built by
			// the base class, so repeated firings share one instance.
			if (Policy.Condition != StrategyPolicyCondition.AnyStateChange)
				return TriggerAction;

			// otherwise build a list of reasons why we should take the action.
			var changes = new System.Collections.Generic.List<string>();

			if (eventData.Changes.ChangeAcked)
				changes.Add(Business.Resources.DispatcherStringResources.Label_ChangeAck);
			if (eventData.Changes.ChangeActive)
				changes.Add(Business.Resources.DispatcherStringResources.Label_ChangeActive);
			if (eventData.Changes.ChangeSuppressed)
				changes.Add(Business.Resources.DispatcherStringResources.Label_ChangeSuppression);
			// An unacknowledgement (the ack changed and the state is now not acked) is also
			// reported as a condition change, matching the ConditionChanged rule in IsTriggered.
			// For example, ChangeAcked with IsAcked false adds both the ack label and the
			// condition label.
			if (eventData.Changes.ChangeCondition || (eventData.Changes.ChangeAcked && !eventData.State.IsAcked))
				changes.Add(Business.Resources.DispatcherStringResources.Label_ChangeCondition);


			// The enum name comes first, followed by the localized change labels joined with
			// commas, for example "AnyStateChange (<ack label>, <active label>)".
			var conditionText = $"{Policy.Condition} ({string.Join(", ", changes)})";

			return new Action(TriggerAction.Value, TriggerAction.TacticId, Policy.Condition, conditionText);
		}

		private bool IsTriggered(AlarmEvent eventData, bool isNew)
		{
			// Conditions not handled here, such as ElapsedTime, Recurrence or Unspecified, throw
			// NotSupportedException. Terminal needs an active or ack change that leaves the alarm
			// inactive and acked. Quality changes count only for QualityChanged, not for
			// AnyStateChange.
			switch (Policy.Condition)
			{
				case StrategyPolicyCondition.New:
					return isNew;
				case StrategyPolicyCondition.AnyStateChange:
					return eventData.Changes.ChangeAcked || eventData.Changes.ChangeActive || eventData.Changes.ChangeCondition || eventData.Changes.ChangeSuppressed;
				case StrategyPolicyCondition.Terminal:
					return (eventData.Changes.ChangeActive || eventData.Changes.ChangeAcked) && !eventData.State.IsActive && eventData.State.IsAcked;
				case StrategyPolicyCondition.Active:
					return eventData.Changes.ChangeActive && eventData.State.IsActive;
				case StrategyPolicyCondition.Inactive:
					return eventData.Changes.ChangeActive && !eventData.State.IsActive;
				case StrategyPolicyCondition.Suppressed:
					return eventData.Changes.ChangeSuppressed && eventData.State.IsSuppressed;
				case StrategyPolicyCondition.Unsuppressed:
					return eventData.Changes.ChangeSuppressed && !eventData.State.IsSuppressed;
				case StrategyPolicyCondition.Acked:
					return eventData.Changes.ChangeAcked && eventData.State.IsAcked;
				case StrategyPolicyCondition.UnAcknowledge:
					return eventData.Changes.ChangeAcked && !eventData.State.IsAcked;
				case StrategyPolicyCondition.ConditionChanged:
					return (eventData.Changes.ChangeAcked && !eventData.State.IsAcked) || eventData.Changes.ChangeCondition;
				case StrategyPolicyCondition.QualityChanged:
					return (eventData.Changes.ChangeQuality);
				default:
					throw new System.NotSupportedException(string.Format(Business.Resources.DispatcherStringResources.Error_StrategyPolicyConditionNotSupportedByStateTrigger, Policy.Condition));
			}
		}
	}
}
