/*
 * Builds a runtime copy of a notification policy (IStrategy), taking its scalar settings and, for
 * a simplified policy, replacing its stored rule list with a generated one. The generated list
 * always starts with an Always/NotifyContacts rule. It may add a TimerReset rule depending on the
 * state-change behavior, and adds an OnInactive/Acknowledge rule when auto-acknowledge is on. It
 * always ends with a TimerExpired/ExecuteTactic rule. Generated rules that carry a tactic
 * association point either to the policy's own tactic or to the notify-all tactic, with the name
 * looked up in the basic tactic cache first and then the tactic cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.Dispatcher.Business.Agent;
using TELTATRA.Dispatcher.Business.AssociationObjects;
using TELTATRA.Dispatcher.Business.Enumerations;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.NotificationPolicy;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Tactic;
using TELTATRA.Dispatcher.Runtime.Cache;


namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies
{
    public class NotificationPolicyInfo
    {
        /// <summary>
        /// Tactic id used as the notify-all tactic; SetTacticAssociation also maps a policy with an
        /// empty tactic id to it.
        /// </summary>
        public readonly Guid NotifyAllTacticId = new Guid("FA5DA48D-4040-3AE8-9957-3FD783D0B6CC");


        public NotificationPolicyInfo(IStrategy notificationPolicy)
        {
            StrategyId = notificationPolicy.Id;
            Name = notificationPolicy.Name;
            Description = notificationPolicy.Description;
            IsSimplified = notificationPolicy.IsSimplified;
            NotifyAckedEventsForVoice = notificationPolicy.NotifyVoiceForAckedEvents;
            NotifyInactiveEventsForVoice = notificationPolicy.NotifyVoiceForInactiveEvents;
            NotificationFilterCondition = new NotificationFilterCondition(notificationPolicy);
            AutoAckOnInactivation = notificationPolicy.AutoAckOnInactivation;
            StateChangeBehavior = notificationPolicy.StateChangeBehavior;
            // ToList gives this instance its own list object, though the rule objects in it are
            // the same ones the source policy holds.
            PolicyCollection = notificationPolicy.PolicyCollection.ToList();
            TacticId = notificationPolicy.TacticId;

            // Non-simplified policies keep their stored rules unchanged; only simplified policies
            // get the generated rule set below.
            if (!notificationPolicy.IsSimplified)
            {
                return;
            }

            // The list copied above is discarded here, so any rules stored on a simplified policy
            // are ignored.
            PolicyCollection = new List<IStrategyPolicy>();

            var notifyAllPolicy = new StrategyPolicyEdit
                {
                    Condition = StrategyPolicyCondition.Always,
                };
            // Only this rule and the Renotify timer-reset rule get a tactic association; the other
            // generated rules have none.
            SetTacticAssociation(notificationPolicy, notifyAllPolicy);
            notifyAllPolicy.Action = StrategyPolicyAction.NotifyContacts;
            PolicyCollection.Add(notifyAllPolicy);


            var timerResetPolicy = new StrategyPolicyEdit
                                {
                                    Condition = StrategyPolicyCondition.TimerReset,
                                };

            // Only Restart and Renotify add a timer-reset rule, and any other value adds none. For
            // example, Renotify with AutoAckOnInactivation on yields four rules in order: Always,
            // TimerReset, OnInactive, TimerExpired.
            switch (StateChangeBehavior)
            {
                case StateChangeBehaviorType.Restart:
                    timerResetPolicy.Action = StrategyPolicyAction.RestartCountdown;
                    PolicyCollection.Add(timerResetPolicy);
                    break;

                case StateChangeBehaviorType.Renotify:
                    SetTacticAssociation(notificationPolicy, timerResetPolicy);
                    timerResetPolicy.Action = StrategyPolicyAction.RenotifyContacts;
                    PolicyCollection.Add(timerResetPolicy);
                    break;
            }


            // The auto-acknowledge rule is inserted before the expiry rule, which is always
            // appended last.
            if (AutoAckOnInactivation)
            {
                var inactiveAckPolicy = new StrategyPolicyEdit
                {
                    Condition = StrategyPolicyCondition.OnInactive,
                    Action = StrategyPolicyAction.Acknowledge
                };
                PolicyCollection.Add(inactiveAckPolicy);
            }


            var timerExpiredPolicy = new StrategyPolicyEdit
            {
                Condition = StrategyPolicyCondition.TimerExpired,
                Action = StrategyPolicyAction.ExecuteTactic
            };
            PolicyCollection.Add(timerExpiredPolicy);
        }

        public Guid StrategyId { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }

        public bool IsSimplified { get; private set; }

        public bool NotifyAckedEventsForVoice { get; private set; }

        public bool NotifyInactiveEventsForVoice { get; private set; }

        public List<IStrategyPolicy> PolicyCollection { get; private set; }

        public NotificationFilterCondition NotificationFilterCondition { get; private set; }

        public StateChangeBehaviorType StateChangeBehavior { get; private set; }

        public bool AutoAckOnInactivation { get; private set; }

        /// <summary>
        /// Get-only, so it can be assigned only in the constructor; it holds the policy's raw
        /// tactic id, not the notify-all substitution made for generated rules.
        /// </summary>
        public Guid TacticId { get; }

        /// <summary>
        /// Replaces any existing association on the rule with a new one. StrategyPolicyId is taken
        /// from policy.Id as it stands when this runs, so the rule's Id must already be set before
        /// this call.
        /// </summary>
        void SetTacticAssociation(IStrategy notificationPolicy, StrategyPolicyEdit policy)
        {
            policy.TacticAssociation = new StrategyPolicyToTacticEdit();
            // An unset tactic id and the notify-all id both yield the notify-all association with
            // its label, without any cache lookup.
            if (notificationPolicy.TacticId.IsEmpty() || notificationPolicy.TacticId.Equals(NotifyAllTacticId))
            {
                policy.TacticAssociation.TacticId = NotifyAllTacticId;
                policy.TacticAssociation.TacticName = DispatcherStringResources.Label_NotifyAll;
            }
            else
            {
                policy.TacticAssociation.TacticId = notificationPolicy.TacticId;
                policy.TacticAssociation.TacticName = GetTacticName(notificationPolicy.TacticId);
            }

            policy.TacticAssociation.StrategyPolicyId = policy.Id;
        }

        /// <summary>
        /// Returns the first non-empty name from the basic tactic cache, then the full tactic
        /// cache; if neither has a name for the id, the default-tactic message text is used.
        /// </summary>
        string GetTacticName(Guid notificationPolicyTacticId)
        {
            var basicTacticName = BasicTacticCache.Singleton.GetName(notificationPolicyTacticId);
            if (!string.IsNullOrEmpty(basicTacticName))
            {
                return basicTacticName;
            }

            var tacticName = TacticCache.Singleton.GetName(notificationPolicyTacticId);
            if (!string.IsNullOrEmpty(tacticName))
            {
                return tacticName;
            }

            return DispatcherStringResources.Message_DefaultTactic;
        }
    }
}
