/*
 * Checks notification policy rows in isolation. StateTrigger decides from an alarm event and its
 * isNew flag whether a row yields an action, TimerTrigger raises TimerTriggered after the row's
 * SubCondition time, and some condition names are checked as equal enum values. Row builds a
 * policy row with a fresh tactic id, and Event builds an alarm event from state words and a single
 * change word, so each case reads as plain text.
 */
using System;
using System.Threading;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.AssociationObjects;
using TELTATRA.Dispatcher.Business.Enumerations;
using TELTATRA.Dispatcher.Business.NotificationPolicy;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Triggers;
using Xunit;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// Which rows of a notification policy an alarm event triggers, and what the triggered rows do.
    /// </summary>
    [Collection(RuntimeCollection.Name)]
    public class PolicyRuleTests
    {
        /// <summary>
        /// The action defaults to StartTactic and the SubCondition to a zero TimeSpan. Only timer
        /// rows set it.
        /// </summary>
        private static StrategyPolicyEdit Row(StrategyPolicyCondition condition, StrategyPolicyAction action = StrategyPolicyAction.StartTactic, TimeSpan sub = default) =>
            new StrategyPolicyEdit { Condition = condition, Action = action, SubCondition = sub, TacticAssociation = new StrategyPolicyToTacticEdit { TacticId = Guid.NewGuid() } };

        /// <summary>
        /// Words are matched by substring, so "inactive" and "unacked" are excluded explicitly. For
        /// example, "inactive acked" gives IsActive false and IsAcked true. A change word sets
        /// exactly one flag, and an unknown word sets none.
        /// </summary>
        private static AlarmEvent Event(string state, string change) => new AlarmEvent
        {
            State = new AlarmState { IsActive = state.Contains("active") && !state.Contains("inactive"), IsAcked = state.Contains("acked") && !state.Contains("unacked"), IsSuppressed = state.Contains("suppressed") },
            Changes = new AlarmChanges { ChangeActive = change == "active", ChangeAcked = change == "acked", ChangeSuppressed = change == "suppressed", ChangeCondition = change == "condition", ChangeQuality = change == "quality" }
        };

        /// <summary>
        /// A New row fires only when isNew is true. An Acked row needs the acknowledged state as
        /// well as the change. AnyStateChange ignores a quality change.
        /// </summary>
        [Theory]
        [InlineData(StrategyPolicyCondition.New, "active unacked", "active", true, true)]
        [InlineData(StrategyPolicyCondition.New, "active unacked", "active", false, false)]
        [InlineData(StrategyPolicyCondition.Acked, "active acked", "acked", false, true)]
        [InlineData(StrategyPolicyCondition.Acked, "active unacked", "acked", false, false)]
        [InlineData(StrategyPolicyCondition.UnAcknowledge, "active unacked", "acked", false, true)]
        [InlineData(StrategyPolicyCondition.Active, "active unacked", "active", false, true)]
        [InlineData(StrategyPolicyCondition.Inactive, "inactive unacked", "active", false, true)]
        [InlineData(StrategyPolicyCondition.Inactive, "active unacked", "active", false, false)]
        [InlineData(StrategyPolicyCondition.Terminal, "inactive acked", "active", false, true)]
        [InlineData(StrategyPolicyCondition.Terminal, "inactive unacked", "active", false, false)]
        [InlineData(StrategyPolicyCondition.Suppressed, "active suppressed", "suppressed", false, true)]
        [InlineData(StrategyPolicyCondition.Unsuppressed, "active", "suppressed", false, true)]
        [InlineData(StrategyPolicyCondition.AnyStateChange, "active acked", "acked", false, true)]
        [InlineData(StrategyPolicyCondition.AnyStateChange, "active unacked", "quality", false, false)]
        [InlineData(StrategyPolicyCondition.ConditionChanged, "active unacked", "condition", false, true)]
        [InlineData(StrategyPolicyCondition.QualityChanged, "active unacked", "quality", false, true)]
        public void StateRowIsTriggeredByTheEventsOfItsCondition(StrategyPolicyCondition condition, string state, string change, bool isNew, bool triggered)
        {
            // A row counts as triggered when it yields a non-null action.
            var action = new StateTrigger(Row(condition)).UpdateActionBasedOnTriggers(Event(state, change), isNew);

            Assert.Equal(triggered, action != null);
        }

        [Theory]
        [InlineData(StrategyPolicyCondition.Reactivated, StrategyPolicyCondition.Active)]
        [InlineData(StrategyPolicyCondition.Acknowledged, StrategyPolicyCondition.Acked)]
        [InlineData(StrategyPolicyCondition.Unacknowledged, StrategyPolicyCondition.UnAcknowledge)]
        [InlineData(StrategyPolicyCondition.AlarmInactiveAndAcknowledged, StrategyPolicyCondition.Terminal)]
        [InlineData(StrategyPolicyCondition.StrategyActivationTimeExceeded, StrategyPolicyCondition.ElapsedTime)]
        [InlineData(StrategyPolicyCondition.AutomaticRenotificationOccurs, StrategyPolicyCondition.Recurrence)]
        public void ConditionsTheRuntimeNamesTwiceAreOneCondition(StrategyPolicyCondition name, StrategyPolicyCondition other)
        {
            // Each pair is two names for the same enum value, so a row that uses either name
            // behaves the same.
            Assert.Equal(other, name);
        }

        [Fact]
        public void StopRowStopsTheStrategyOnItsCondition()
        {
            var trigger = new StateTrigger(Row(StrategyPolicyCondition.Terminal, StrategyPolicyAction.Stop));

            Assert.True(trigger.PolicyStopsStrategyOnTermination);
            // A Stop row on Terminal stops the strategy, and its action becomes
            // StopTacticActionAndExit. Value is read because the action is nullable.
            Assert.Equal(StrategyPolicyAction.StopTacticActionAndExit, trigger.UpdateActionBasedOnTriggers(Event("inactive acked", "acked"), false).Value);
        }

        [Theory]
        [InlineData(StrategyPolicyCondition.ElapsedTime, 1)]
        [InlineData(StrategyPolicyCondition.Recurrence, 3)]
        public void TimerRowFiresOnceAfterItsTimeOrRecursEveryTime(StrategyPolicyCondition condition, int times)
        {
            var fired = 0;
            // The SubCondition of 100 milliseconds is the timer's delay or period.
            var trigger = new TimerTrigger(Row(condition, StrategyPolicyAction.ReNotify, TimeSpan.FromMilliseconds(100)));
            // The event is raised from the timer's thread, so the count is incremented with
            // Interlocked.
            trigger.TimerTriggered += (sender, args) => Interlocked.Increment(ref fired);

            // The loop polls every 20 milliseconds until the expected count is reached, or gives
            // up after ten seconds.
            for (var deadline = DateTime.Now.AddSeconds(10); fired < times && DateTime.Now < deadline;)
                Thread.Sleep(20);
            // Waiting three more periods lets an ElapsedTime row that fires a second time show up
            // before the assertion.
            Thread.Sleep(300);
            trigger.Stop();

            // A Recurrence row keeps firing during the wait, so it only has to reach the count,
            // while an ElapsedTime row must have fired exactly once.
            Assert.True(condition == StrategyPolicyCondition.Recurrence ? fired >= times : fired == times, $"fired {fired} times");
        }
    }
}
