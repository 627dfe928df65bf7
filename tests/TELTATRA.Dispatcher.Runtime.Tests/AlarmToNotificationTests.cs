/*
 * Raises alarms through StandIns.SourceRuntime and follows each one through policies, tactics and
 * blocks to what StandIns.NotifierRuntime and DispatcherLogger record. NewAlarm gives every alarm
 * a unique name, so results can be picked out of the shared received list. RuntimeFixture.Received
 * is used with a predicate over the alarm's received messages to wait for enough of them. Further
 * calls go to the EventSink and DispatcherRuntime endpoints to change, expire, invalidate or
 * subscribe. One test builds a tactic directly through TacticFactory. The retry test changes the
 * Email answer and restores it in finally, because the runtime and the notifier are shared by the
 * whole collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.Cache;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics;
using Xunit;
using StandIns = TELTATRA.Modules.StandIns;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// Alarm events from the source stand-in, through the runtime's EventSink, policies, tactics and blocks, to the notifier stand-ins.
    /// </summary>
    [Collection(RuntimeCollection.Name)]
    public class AlarmToNotificationTests
    {
        /// <summary>
        /// Returns the name with a suffix, which callers pass to SourceRuntime.IdOf and
        /// RuntimeFixture.Received. Severity defaults to 300, and labels may be empty.
        /// </summary>
        internal static string NewAlarm(string name, Guid policy, int severity = 300, params Guid[] labels)
        {
            // The "N" format gives 32 hex digits without hyphens, and the first six make the name
            // unique. For example, "policy" becomes "policy-" followed by six hex digits.
            name += "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            StandIns.SourceRuntime.NewAlarm(name, policy, severity, labels);
            return name;
        }

        [Fact]
        public void PolicyOfANewAlarmRunsItsTacticWithTheAlarmsLabels()
        {
            var alarm = NewAlarm("policy", TestData.EmailPolicy, labels: TestData.Label);

            var received = RuntimeFixture.Received(alarm, r => r.Any());

            // Single also asserts that EmailPolicy produced exactly one notification for the
            // alarm.
            var (module, _, connection, notification) = received.Single();
            Assert.Equal(("Email", TestData.EmailA), (module, connection));
            Assert.Equal("Notify e-mail", notification.StrategyInfo.TacticName);
            Assert.Equal("Boilers", notification.AlarmEvent.Labels.Single().Name);
        }

        [Fact]
        public void SimplifiedPolicyNotifiesThroughItsTacticAndAcknowledgesOnInactivation()
        {
            var alarm = NewAlarm("simplified", TestData.SimplifiedPolicy);
            RuntimeFixture.Received(alarm, r => r.Any());

            // Setting the alarm inactive is what makes this policy acknowledge it, so the test
            // then waits for an Ack log entry.
            StandIns.SourceRuntime.Change(alarm, "inactive");

            var id = StandIns.SourceRuntime.IdOf(alarm).ToString();
            RuntimeFixture.Received(alarm, r => DispatcherLogger.ReadLog().Any(e => e.AlarmId == id && e.Kind == "Ack"));
            Assert.Contains(DispatcherLogger.ReadLog(), e => e.AlarmId == id && e.Kind == "Ack" && e.Severity == "Information");
            // Every PerformNotification sent for the alarm must have gone to the Email module, the
            // one the simplified policy's tactic uses.
            Assert.All(RuntimeFixture.Received(alarm, r => true).Where(r => r.Operation == "PerformNotification"), r => Assert.Equal("Email", r.Module));
        }

        [Fact]
        public void AlarmOfAnUnknownPolicyNotifiesEveryOnDutyConnection()
        {
            // A fresh Guid matches no stored policy, so the runtime's fallback of notifying every
            // on-duty connection is exercised.
            var alarm = NewAlarm("unknown", Guid.NewGuid());

            var received = RuntimeFixture.Received(alarm, r => r.Count >= 3);

            Assert.Equal(new[] { TestData.EmailA, TestData.SmsB, TestData.VoiceC }, received.Select(r => r.ConnectionId).OrderBy(id => id));
        }

        [Theory]
        [InlineData(700, "SMS")]
        [InlineData(300, "Voice")]
        public void FlowchartLoopsOverItsSubTacticThenDecidesOnTheSeverity(int severity, string last)
        {
            // Severity 700 makes the flowchart end on SMS, and severity 300 makes it end on Voice.
            // Both cases first loop twice over an Email sub-tactic.
            var alarm = NewAlarm("flow", TestData.FlowPolicy, severity);

            var received = RuntimeFixture.Received(alarm, r => r.Count >= 3);

            // The modules are compared in arrival order, so the two Email loops must come before
            // the severity decision.
            Assert.Equal(new[] { "Email", "Email", last }, received.Select(r => r.Module));
        }

        [Fact]
        public void NotifyAllOfARoleNotifiesItsOnDutyConnectionsOneAfterTheOther()
        {
            var alarm = NewAlarm("role", TestData.EngineersPolicy);

            var received = RuntimeFixture.Received(alarm, r => r.Count >= 2);

            Assert.Equal(new[] { "SMS", "Voice" }, received.Select(r => r.Module).OrderBy(m => m));
            // The off-duty Email connection of the role must never be notified.
            Assert.DoesNotContain(received, r => r.ConnectionId == TestData.OffDutyEmailD);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BasicTacticCallsItsEntriesInOrderAndRepeats(bool restarted)
        {
            // The callout list is Email then Voice, run twice, so an uninterrupted run gives four
            // notifications.
            var alarm = NewAlarm("callout", TestData.CalloutPolicy);
            if (restarted)
            {
                // Restarted during the delay before its repeat: the first run stops, and the new one calls the list twice.
                RuntimeFixture.Received(alarm, r => r.Count >= 2);
                // The condition change comes after the first pass of two notifications, during the
                // delay before the repeat.
                StandIns.SourceRuntime.Change(alarm, "condition");
            }

            // A restarted run expects six notifications: two from the stopped run plus four from
            // the new run.
            RuntimeFixture.Received(alarm, r => r.Count >= (restarted ? 6 : 4));
            if (restarted)
                Thread.Sleep(3000); // longer than the delay before a repeat, so a first run that goes on is seen

            Assert.Equal(restarted ? new[] { "Email", "Voice", "Email", "Voice", "Email", "Voice" } : new[] { "Email", "Voice", "Email", "Voice" },
                RuntimeFixture.Received(alarm, r => true).Select(r => r.Module));
        }

        [Fact]
        public void TacticThatHasNotStartedIsStoppedAndRestarted()
        {
            // The alarm is built here instead of being raised through SourceRuntime, so its
            // lifetime id is made unique by hand.
            var now = DateTime.Now;
            var alarm = new AlarmEvent
            {
                UniqueAlarmId = new UniqueAlarmId { SourceType = "Source", SubSystem = "Plant", LinkName = "Link1", AlarmLifetimeId = "restart-" + Guid.NewGuid() },
                Alarm = new AlarmInfo { Name = "restart" }, Condition = new ConditionInfo { Name = "HI" }, State = new AlarmState { IsActive = true },
                Changes = new AlarmChanges { LastStateChangeTime = now }, Vtq = new Vtq { EventTime = now }, ActiveTime = now, Labels = new List<LabelInfo>()
            };
            // The tactic gets a Barrier with no participants and a callback that does nothing. Its
            // filter uses the cached EmailPolicy.
            var tactic = TacticFactory.CreateTactic(TestData.NotifyEmail, "Restart", new Barrier(0), c => { }, new RenotificationSynchronizer(),
                new NotificationFilterCondition(NotificationPolicyCache.Singleton.GetItem(TestData.EmailPolicy)));

            // Stop comes before the tactic has ever run, and Restart must still start it with the
            // alarm.
            tactic.Stop();
            tactic.Restart(new SynchronizedAlarmEvent(alarm));

            // This alarm has no name known to SourceRuntime, so received messages are matched on
            // its UniqueAlarmId.
            RuntimeFixture.Until(() => StandIns.NotifierRuntime.Received.Any(r => alarm.UniqueAlarmId.Equals(r.AlarmId)));
            Assert.Contains(StandIns.NotifierRuntime.Received, r => alarm.UniqueAlarmId.Equals(r.AlarmId) && r.Module == "Email");
        }

        [Fact]
        public void ConnectionSubscribedToRenotificationsIsRenotified()
        {
            var alarm = NewAlarm("renotify", TestData.RenotifyPolicy);
            RuntimeFixture.Received(alarm, r => r.Any());

            // Voice connection C is subscribed through the DispatcherRuntime endpoint after the
            // first notification has arrived.
            RuntimeFixture.Call<IDispatcherRuntime>("DispatcherRuntime", dispatcher => dispatcher.SubscribeRenotifications(TestData.VoiceC, "Voice", StandIns.SourceRuntime.IdOf(alarm)));

            var received = RuntimeFixture.Received(alarm, r => r.Any(n => n.Module == "Voice"));
            // A renotification is recognised by a block identifier that starts with "Re-notify".
            Assert.Contains(received, r => r.Module == "Voice" && r.Event.StrategyInfo.BlockIdentifier.StartsWith("Re-notify", StringComparison.Ordinal));
            RuntimeFixture.Call<IEventSink>("EventSink", sink => sink.InvalidateEvent(StandIns.SourceRuntime.IdOf(alarm)));
        }

        [Theory]
        [InlineData("expire", "ExpireAlarm")]
        [InlineData("invalidate", "InvalidateAlarm")]
        [InlineData("invalidateall", "InvalidateAlarm")]
        public void ExpiredOrInvalidatedAlarmIsToldToTheNotifiersThatWereUsed(string action, string operation)
        {
            var alarm = NewAlarm(action, TestData.ExpirePolicy);
            RuntimeFixture.Received(alarm, r => r.Any());
            var id = StandIns.SourceRuntime.IdOf(alarm);

            // Expiry is sent only after the alarm has been acknowledged and made inactive. The
            // other two actions invalidate a single alarm, or every alarm of the alarm's source
            // type, subsystem and link.
            if (action == "expire")
            {
                StandIns.SourceRuntime.Change(alarm, "ack");
                StandIns.SourceRuntime.Change(alarm, "inactive");
                RuntimeFixture.Call<IEventSink>("EventSink", sink => sink.ExpireAlarm(id));
            }
            else if (action == "invalidate")
                RuntimeFixture.Call<IEventSink>("EventSink", sink => sink.InvalidateEvent(id));
            else
                RuntimeFixture.Call<IEventSink>("EventSink", sink => sink.InvalidateAllEvents(id.SourceType, id.SubSystem, id.LinkName));

            // More than one message means the first notification plus the expire or invalidate
            // message that followed it.
            var received = RuntimeFixture.Received(alarm, r => r.Count > 1);
            // The final message must go to the Email notifier that was used, carrying the matching
            // operation.
            Assert.Equal(("Email", operation), (received.Last().Module, received.Last().Operation));
        }

        [Fact]
        public void EventLogHoldsTheStrategyStatusPolicyTacticAndNotificationEntries()
        {
            var alarm = NewAlarm("log", TestData.EmailPolicy);
            var id = StandIns.SourceRuntime.IdOf(alarm).ToString();
            RuntimeFixture.Received(alarm, r => r.Any());

            // Entries of one kind can repeat, so only the distinct kinds are compared.
            var kinds = DispatcherLogger.ReadLog().Where(e => e.AlarmId == id).Select(e => e.Kind).Distinct();

            // The expected kinds are listed alphabetically to match the OrderBy.
            Assert.Equal(new[] { "Notification", "Policy", "Status", "Strategy", "Tactic" }, kinds.OrderBy(k => k));
        }

        [Theory]
        [InlineData(NotificationOutcome.Succeeded, 1)]
        [InlineData(NotificationOutcome.Failed, 2)]
        [InlineData(null, 2)]
        public void SynchronousNotificationIsRetriedWhenItFailsOrTimesOut(NotificationOutcome? answer, int attempts)
        {
            // A null answer leaves Email unanswered, which the runtime treats as a timeout. Both
            // Failed and a timeout give a second attempt, while Succeeded gives one attempt.
            StandIns.NotifierRuntime.SetAnswer("Email", answer);
            try
            {
                var alarm = NewAlarm("retry", TestData.EmailPolicy);

                // The test waits for the tactic to terminate, so that every retry has happened
                // before the attempts are counted.
                var received = RuntimeFixture.Received(alarm, r => RuntimeFixture.TacticTerminated(alarm));

                Assert.Equal(attempts, received.Count(r => r.Module == "Email"));
            }
            finally
            {
                // Email's answer is restored even when the test fails, so later tests in the
                // shared collection see successful notifications again.
                StandIns.NotifierRuntime.SetAnswer("Email", NotificationOutcome.Succeeded);
            }
        }
    }
}
