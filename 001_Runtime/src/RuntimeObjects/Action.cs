using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Dispatcher.Business.Enumerations;
using TELTATRA.Dispatcher.Business.NotificationPolicy;
using TELTATRA.Dispatcher.Business.Resources;
using System;
using System.Collections.Generic;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects
{
    /// <summary>
    /// An representation of a tactic to execute.
    /// </summary>
    internal class Action : IComparable, IComparer<Action>
    {
        #region Public Constructors

        /// <summary>
        /// Initializes an Action instance.
        /// </summary>
        /// <param name="action">The action to assign.</param>
        /// <param name="tacticAssociation">The association holding the tactic to execute.</param>
        /// <param name="trigger">The trigger of this action.</param>
        /// <param name="triggerDescription">Description of the trigger for this action.</param>
        public Action(StrategyPolicyAction action, IStrategyPolicy_To_Tactic tacticAssociation, StrategyPolicyCondition trigger, string triggerDescription)
        {
            Value = action;
            this.TriggerDescription = triggerDescription;
            this.Trigger = trigger;

            // A null association stands for a tactic that is no longer available. The fixed
            // default id is used in its place.
            if (tacticAssociation == null)
            {
                // Ensure we use the default tactic (Notify All), regardless of fallback choice.
                this.TacticId = new Guid("FA5DA48D40403AE899573FD783D0B6CC");

                // The error is logged only for these three actions. Any other action gets the
                // default id without a log entry.
                if (action == StrategyPolicyAction.Delay || action == StrategyPolicyAction.EscalationTactic || action == StrategyPolicyAction.HighPriorityEscalationTactic)
                {
                    Logger.Log(LogType.Error, LogCategory.EventMessage, "It appears that the tactic specified by a strategy policy is no longer available. The default (Notify All) tactic will be substituted. Please confirm that your strategies are valid.");
                }
            }
            else
            {
                this.TacticId = tacticAssociation.TacticId;
            }
        }

        /// <summary>
        /// The id is stored exactly as given, with no fallback and no check for Guid.Empty.
        /// </summary>
        public Action(StrategyPolicyAction action, Guid tacticId, StrategyPolicyCondition trigger, string triggerDescription)
        {
            Value = action;
            this.TriggerDescription = triggerDescription;
            this.Trigger = trigger;
            this.TacticId = tacticId;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The strategy action that represents this action.
        /// </summary>
        public StrategyPolicyAction Value { get; private set; }

        /// <summary>
        /// Identifier of the tactic that should be executed.
        /// </summary>
        public Guid TacticId { get; private set; }

        /// <summary>
        /// Gets the description of the policy trigger.
        /// </summary>
        public string TriggerDescription { get; private set; }

        /// <summary>
        /// Gets the <see cref="StrategyPolicyCondition"/> of the policy
        /// trigger. 
        /// </summary>
        public StrategyPolicyCondition Trigger { get; private set; }

        #endregion

        #region Implement IComparable

        /// <summary>
        /// Ordering follows the numeric values of StrategyPolicyAction. Two Actions with the same
        /// Value compare as 0, whatever their tactic or trigger.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Basic exception checking
            if (obj == null) throw new ArgumentNullException(nameof(obj));

            var otherAction = obj as Action;
            // Comparing to a non-Action throws instead of returning a sign.
            if (otherAction == null) throw new ArgumentException(DispatcherStringResources.Error_CannotCompareActionToNonAction);

            // Ok, look at the enumerated values, which are defined in priority
            // of execution. Therefore, if this action has the same value, or a lower
            // priority, it should come sorted later than the supplied action
            // (and vice versa).
            return Value.CompareTo(otherAction.Value);
        }

        #endregion

        #region Implement IComparer<Action>

        /// <summary>
        /// The instance this is called on plays no part, so any Action can serve as the comparer.
        /// Null arguments throw rather than sorting first.
        /// </summary>
        public int Compare(Action x, Action y)
        {
            if (x == null) throw new ArgumentNullException(nameof(x));
            if (y == null) throw new ArgumentNullException(nameof(y));

            // Return a comparison based on each object's CompareTo method
            // defined above.
            return x.CompareTo(y);
        }

        #endregion
    }
}
