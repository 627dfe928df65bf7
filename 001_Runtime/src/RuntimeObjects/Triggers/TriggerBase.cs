/*
 * Base for policy triggers: it holds the strategy policy and builds from it the Action a trigger
 * fires, labelled with a localized condition name. Recurrence and ElapsedTime conditions get their
 * SubCondition appended to the label.
 */
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Dispatcher.Business.Enumerations;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Triggers
{
	internal abstract class TriggerBase
	{
		public Action TriggerAction { get; protected set; }
		protected Business.NotificationPolicy.IStrategyPolicy Policy { get; set; }

		/// <summary>
		/// Leaves Policy and TriggerAction null, as the other constructor also does when given a
		/// null policy, so derived code that reads them has to allow for null.
		/// </summary>
		protected TriggerBase()
		{
			// noop; this is just to allow us to type the variable but not use it.
		}

		protected TriggerBase(Business.NotificationPolicy.IStrategyPolicy policy)
		{
			if (policy == null)
				return;

			Policy = policy;
			var conditionLabel = GetPolicyConditionName(Policy.Condition);

			// SubCondition is a TimeSpan, so a Recurrence policy every five minutes gets a label
			// such as "<recurrence label> (00:05:00)".
			if (Policy.Condition == StrategyPolicyCondition.Recurrence || Policy.Condition == StrategyPolicyCondition.ElapsedTime)
				conditionLabel += string.Format(" ({0})", Policy.SubCondition);

			// The Action takes the policy's action value, its associated tactic, its condition and
			// the computed label. StateTrigger returns this same instance for every condition
			// except AnyStateChange.
			TriggerAction = new Action(Policy.Action, Policy.AssociatedTactic, Policy.Condition, conditionLabel);
		}

		protected string GetPolicyConditionName(StrategyPolicyCondition policyCondition)
		{
			switch (policyCondition)
			{
				case StrategyPolicyCondition.Acked:
					return Business.Resources.DispatcherStringResources.PolicyCondition_Acked;
				case StrategyPolicyCondition.Active:
					return Business.Resources.DispatcherStringResources.PolicyCondition_Active;
				case StrategyPolicyCondition.AnyStateChange:
					return Business.Resources.DispatcherStringResources.PolicyCondition_AnyStateChange;
				case StrategyPolicyCondition.ConditionChanged:
					return Business.Resources.DispatcherStringResources.PolicyCondition_ConditionChanged;
				case StrategyPolicyCondition.ElapsedTime:
					return Business.Resources.DispatcherStringResources.PolicyCondition_ElapsedTime;
				case StrategyPolicyCondition.Inactive:
					return Business.Resources.DispatcherStringResources.PolicyCondition_Inactive;
				case StrategyPolicyCondition.New:
					return Business.Resources.DispatcherStringResources.PolicyCondition_New;
				case StrategyPolicyCondition.QualityChanged:
					return Business.Resources.DispatcherStringResources.PolicyCondition_QualityChanged;
				case StrategyPolicyCondition.Recurrence:
					return Business.Resources.DispatcherStringResources.PolicyCondition_Recurrence;
				case StrategyPolicyCondition.Suppressed:
					return Business.Resources.DispatcherStringResources.PolicyCondition_Suppressed;
				case StrategyPolicyCondition.Unsuppressed:
					return Business.Resources.DispatcherStringResources.PolicyCondition_UnSupppressed;
				case StrategyPolicyCondition.Terminal:
					return Business.Resources.DispatcherStringResources.PolicyCondition_Terminal;
				case StrategyPolicyCondition.UnAcknowledge:
					return Business.Resources.DispatcherStringResources.PolicyCondition_UnAcknowledge;
				case StrategyPolicyCondition.Unspecified:
					return Business.Resources.DispatcherStringResources.PolicyCondition_Unspecified;
				// A condition value not listed yields an empty label rather than an exception.
				default:
					return string.Empty;
			}
		}
	}
}
