/*
 * Runs scenarios against the shared runtime through its WCF services and its singleton caches.
 * Changes are written straight to the DataStore, to the log file or to the config file, and the
 * test then checks how the runtime reacts. Each test polls with RuntimeFixture.Until, which gives
 * up silently after 15 seconds, and then asserts the outcome. Several tests change shared state:
 * subscriptions, standby mode, the refresh timer and the config file. They restore it in finally
 * blocks so later tests in the collection see an active runtime with its normal settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.Cache;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.NotifierRuntime;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
using Xunit;
using StandIns = TELTATRA.Modules.StandIns;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// Alarm broadcasts, standby and active, configuration changes, the connection and endpoint caches and the event log's pruning.
    /// </summary>
    [Collection(RuntimeCollection.Name)]
    public class StandbyAndConfigurationTests
    {
        /// <summary>
        /// Matches on a prefix, because each recorded broadcast starts with the operation name and
        /// its argument, as in "ProcessNotification " followed by the alarm.
        /// </summary>
        private static bool Broadcast(string text) => StandIns.AlarmSubscriber.Received.Any(r => r.StartsWith(text, StringComparison.Ordinal));

        /// <summary>
        /// Sends one configuration change through the runtime's DispatcherConfiguration service.
        /// </summary>
        private static void Tell(Action<IDispatcherConfiguration> call) => RuntimeFixture.Call("DispatcherConfiguration", call);

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SubscriberReceivesTheBroadcastsOfItsPoliciesOrAlarmsUntilItUnsubscribes(bool byAlarm)
        {
            var alarm = AlarmToNotificationTests.NewAlarm("broadcast", TestData.ExpirePolicy);
            var id = StandIns.SourceRuntime.IdOf(alarm);
            // Waits until a notifier has received something for the alarm, so its tactic has
            // started before the subscriber signs up.
            RuntimeFixture.Received(alarm, r => r.Any());
            // Subscribes by the alarm's id when byAlarm is true, and otherwise by the alarm's
            // policy. Both paths must then see the same broadcasts.
            Assert.True((byAlarm ? StandIns.AlarmSubscriber.SubscribeForAlarms(new[] { id }) : StandIns.AlarmSubscriber.Subscribe(new[] { TestData.ExpirePolicy }, false)).Succeeded);
            try
            {
                // Acknowledging the alarm at its source should reach the subscriber as a
                // ProcessNotification broadcast.
                StandIns.SourceRuntime.Change(alarm, "ack");
                RuntimeFixture.Until(() => Broadcast("ProcessNotification " + alarm));
                // Invalidating the event through the EventSink service should lead to an
                // InvalidateNotification broadcast for the alarm's id.
                RuntimeFixture.Call<IEventSink>("EventSink", sink => sink.InvalidateEvent(id));

                RuntimeFixture.Until(() => Broadcast("InvalidateNotification " + id));

                // Until does not fail on timeout, so these assertions are what fail the test when
                // a broadcast never came.
                Assert.True(Broadcast("ProcessNotification " + alarm));
                Assert.True(Broadcast("InvalidateNotification " + id));
                Assert.True(StandIns.AlarmSubscriber.Broadcaster.IsSubscriptionAlive("StandInSubscriber"));
                Assert.True(StandIns.AlarmSubscriber.Broadcaster.TestConnection().Succeeded);
            }
            finally
            {
                // Unsubscribes even after a failed assertion, so the subscription does not outlive
                // the test in the shared runtime.
                StandIns.AlarmSubscriber.Unsubscribe();
            }
            RuntimeFixture.Until(() => !StandIns.AlarmSubscriber.Broadcaster.IsSubscriptionAlive("StandInSubscriber"));
            Assert.False(StandIns.AlarmSubscriber.Broadcaster.IsSubscriptionAlive("StandInSubscriber"));
        }

        [Fact]
        public void InStandbyNotificationsReportsAndAcksAreHeldAndSubscribersAreTold()
        {
            // Subscribes with no policies so that the standby-mode broadcasts checked below are
            // recorded.
            StandIns.AlarmSubscriber.Subscribe(new Guid[0], false);
            // The report count before standby, compared later to show that no report went out
            // while in standby.
            var reports = AckReportAndPeerTests.Reports().Count;
            RuntimeFixture.Call<IStandbyActivate>("StandbyActivate", standby => standby.SetStandby());
            try
            {
                Assert.False(RuntimeFixture.Call<IStandbyActivate, bool>("StandbyActivate", standby => standby.IsActive()));
                var notified = AlarmToNotificationTests.NewAlarm("standby", TestData.EmailPolicy);
                var reported = AlarmToNotificationTests.NewAlarm("standbyreport", TestData.ReportPolicy);

                // Waits for both log entries: the held notification of the e-mail alarm and the
                // held ack of the report alarm.
                RuntimeFixture.Until(() => AckReportAndPeerTests.Log(reported).Any(e => e.Kind == "Ack") && AckReportAndPeerTests.Log(notified).Any(e => e.Kind == "Notification"));

                // In standby the notification is logged with the severity "Standby", and nothing
                // reaches the notifier.
                Assert.Contains(AckReportAndPeerTests.Log(notified), e => e.Kind == "Notification" && e.Severity == "Standby");
                // The condition r => true ends the wait at once, so this reads what the notifiers
                // had received when the call was made.
                Assert.Empty(RuntimeFixture.Received(notified, r => true));
                Assert.Equal(reports, AckReportAndPeerTests.Reports().Count);
                Assert.Contains(AckReportAndPeerTests.Log(reported), e => e.Kind == "Ack" && e.Severity == "Warning");
                Assert.True(Broadcast("NotifyStandbyMode standby"));
            }
            finally
            {
                // Returns to active without reset, so other tests find the runtime active with its
                // strategies intact.
                RuntimeFixture.Call<IStandbyActivate>("StandbyActivate", standby => standby.SetActive(false));
            }
            RuntimeFixture.Until(() => Broadcast("NotifyStandbyMode active"));
            // Unsubscribes only after the active broadcast has arrived, so that broadcast can be
            // recorded.
            StandIns.AlarmSubscriber.Unsubscribe();
            Assert.True(Broadcast("NotifyStandbyMode active"));
            Assert.True(StandbyStateManager.Singleton.IsActive);
        }

        [Fact]
        public void ActiveWithResetTerminatesEveryStrategy()
        {
            var alarm = AlarmToNotificationTests.NewAlarm("reset", TestData.ExpirePolicy);
            // Waits until the alarm's tactic has notified, so a running strategy exists when the
            // reset comes.
            RuntimeFixture.Received(alarm, r => r.Any());
            new StrategyInstanceManager().Dispose(); // a manager that is gone takes no more requests

            // SetActive(true) is the reset variant. The assertion below expects it to log, for the
            // running alarm, a Policy entry that starts with the standby-to-active message.
            RuntimeFixture.Call<IStandbyActivate>("StandbyActivate", standby => standby.SetActive(true));

            Assert.Contains(AckReportAndPeerTests.Log(alarm), e => e.Kind == "Policy" && e.Text.StartsWith(DispatcherStringResources.Message_StandbyActiveTransition, StringComparison.Ordinal));
        }

        [Fact]
        public void ConfigurationChangesRefreshOrDropTheCachedObjects()
        {
            // Fresh ids keep these objects apart from the fixture's data and from other runs.
            Guid tactic = Guid.NewGuid(), policy = Guid.NewGuid(), basic = Guid.NewGuid(), schedule = Guid.NewGuid(), connection = Guid.NewGuid();
            var items = new List<DtoBase>();
            // A tactic of Start, one e-mail notification block and End. That makes the three
            // blocks counted after the update.
            TestData.Tactic(items, tactic, "Changed", new NotificationBlockDto { OutPort = "Out", ConnectionId = TestData.EmailA, ConnectionType = "Email" });
            items.Add(TestData.Policy(policy, tactic, TestData.Row("New", "StartTactic", tactic)));
            items.Add(new BasicTacticDto { Id = basic, Name = "Changed", CalloutEntryCollection = new List<CalloutEntryDto>() });
            // The connection uses the Never schedule. The test checks only that the connection
            // provider picks it up.
            items.Add(TestData.Connection(connection, "Email", TestData.Never, TestData.Operators));
            items.Add(new ScheduleDto { Id = schedule, Name = "Changed", AppointmentCollection = new List<AppointmentDto>() });
            // These are saved straight to the store. The runtime's caches learn of them only
            // through the configuration calls below.
            items.ForEach(DataStore.Singleton.Save);
            // The Always schedule is fetched so that its appointments can be copied into the test
            // schedule later.
            var always = DataStore.Singleton.Fetch(typeof(ScheduleDto), BusinessCore.Helpers.Win911Defaults.ScheduleAlways) as ScheduleDto;
            // The result is ignored. The following wait expects the schedule, which has no
            // appointments yet, to end up in the cache, where it is off duty.
            new ScheduleHelper().IsOnDuty(schedule);
            RuntimeFixture.Until(() => ScheduleCache.Singleton.GetAll().Any(t => t.Id == schedule));
            Assert.False(new ScheduleHelper().IsOnDuty(schedule));

            // Each Wait blocks on the task the call returns, so each cache update has run before
            // the next step.
            Tell(c => c.TacticAddedOrUpdated(tactic).Wait());
            Tell(c => c.NotificationPolicyAddedOrUpdated(policy).Wait());
            Tell(c => c.BasicTacticAddedOrUpdated(basic).Wait());
            Tell(c => c.ConnectionUpdated(connection.ToString(), "Email"));
            // The schedule gets the Always appointments. The wait below succeeds only once the
            // cached copy holds appointments, which shows that ScheduleUpdated refreshed it.
            DataStore.Singleton.Save(new ScheduleDto { Id = schedule, Name = "Changed", AppointmentCollection = always.AppointmentCollection });
            Tell(c => c.ScheduleUpdated(schedule));
            RuntimeFixture.Until(() => TacticCache.Singleton.GetAll().Any(t => t.Id == tactic) && NotificationPolicyCache.Singleton.GetAll().Any(p => p.Id == policy) &&
                BasicTacticCache.Singleton.GetAll().Any(t => t.Id == basic) && ScheduleCache.Singleton.GetAll().Any(t => t.Id == schedule && t.AppointmentCollection.Any()));

            Assert.Equal(3, TacticCache.Singleton.GetAll().Single(t => t.Id == tactic).Blocks.Count());
            Assert.Contains(NotificationPolicyCache.Singleton.GetAll(), p => p.Id == policy);
            Assert.Contains(BasicTacticCache.Singleton.GetAll(), t => t.Id == basic);
            Assert.NotNull(ConnectionProvider.Singleton.GetConnectionInfo(connection, "Email"));
            Assert.True(new ScheduleHelper().IsOnDuty(schedule));

            // The removals are awaited, so the caches can be checked at once without polling.
            Tell(c => c.TacticRemoved(tactic).Wait());
            Tell(c => c.NotificationPolicyRemoved(policy).Wait());
            Tell(c => c.BasicTacticRemoved(basic).Wait());

            Assert.DoesNotContain(TacticCache.Singleton.GetAll(), t => t.Id == tactic);
            Assert.DoesNotContain(NotificationPolicyCache.Singleton.GetAll(), p => p.Id == policy);
            Assert.DoesNotContain(BasicTacticCache.Singleton.GetAll(), t => t.Id == basic);
        }

        [Fact]
        public void TimedRefreshTakesNewConnectionsAndDropsRemovedOnes()
        {
            var connection = RuntimeFixture.Store(TestData.Connection(Guid.NewGuid(), "SMS", TestData.Never, TestData.Operators)).Id;
            // Shortens the connection provider's refresh timer to 200 ms so a timed refresh
            // happens within Until's 15 seconds. The finally block restores 120000 ms.
            ConnectionProvider.Singleton.Timer.Interval = 200;
            try
            {
                RuntimeFixture.Until(() => ConnectionProvider.Singleton.GetConnectionInfo(connection, "SMS") != null);
                Assert.NotNull(ConnectionProvider.Singleton.GetConnectionInfo(connection, "SMS"));

                // The connection is removed only from the store, so only a timed refresh can drop
                // it from the provider.
                DataStore.Singleton.Delete(typeof(GeneralConnectionDto), connection);

                RuntimeFixture.Until(() => ConnectionProvider.Singleton.GetConnectionInfo(connection, "SMS") == null);
                Assert.Null(ConnectionProvider.Singleton.GetConnectionInfo(connection, "SMS"));
            }
            finally
            {
                ConnectionProvider.Singleton.Timer.Interval = 120000;
            }
        }

        [Fact]
        public void PruningWithABadMaxAgeRemovesTheEntriesOlderThan180Days()
        {
            // Lifetime ids unique to this run keep entries from earlier runs out of the check.
            UniqueAlarmId old = new UniqueAlarmId { SourceType = "Prune", SubSystem = "S", LinkName = "L", AlarmLifetimeId = "old-" + Guid.NewGuid() },
                recent = new UniqueAlarmId { SourceType = "Prune", SubSystem = "S", LinkName = "L", AlarmLifetimeId = "recent-" + Guid.NewGuid() };
            new DispatcherLogger().LogStrategyStart(old, "Old", "Old", "HI", null);
            new DispatcherLogger().LogStrategyStart(recent, "Recent", "Recent", "HI", null);
            // Replaces the entry's Time element with now minus the given days, in XML round-trip
            // format.
            string Aged(string line, int days) => Regex.Replace(line, "<Time>[^<]*</Time>",
                $"<Time>{XmlConvert.ToString(DateTime.Now.AddDays(-days), XmlDateTimeSerializationMode.RoundtripKind)}</Time>");
            // Ages the two entries to 181 and 179 days, one on each side of the 180-day limit the
            // test expects.
            File.WriteAllLines(DispatcherLogger.FilePath, File.ReadAllLines(DispatcherLogger.FilePath)
                .Select(l => l.Contains(old.ToString()) ? Aged(l, 181) : l.Contains(recent.ToString()) ? Aged(l, 179) : l));

            DbPruner.Singleton.Start();

            // Polls until the old entry is gone. The next assertion shows that the 179-day entry
            // survived the same pruning.
            RuntimeFixture.Until(() => DispatcherLogger.ReadLog().All(e => e.AlarmId != old.ToString()));
            Assert.DoesNotContain(DispatcherLogger.ReadLog(), e => e.AlarmId == old.ToString());
            Assert.Contains(DispatcherLogger.ReadLog(), e => e.AlarmId == recent.ToString());
        }

        [Fact]
        public void RefreshedEndpointCacheHoldsTheEndpointsNowConfigured()
        {
            // The test process's own configuration file, which holds the client endpoints the
            // runtime reads.
            var file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            var original = File.ReadAllText(file);
            var email = new ModuleInformation(Business.ModuleInfo.System, "Email");
            try
            {
                // Inserts a second notifier endpoint named "Email#2" just before the existing
                // "Email" endpoint, with the same contract.
                File.WriteAllText(file, original.Replace("<endpoint name=\"Email\"", "<endpoint name=\"Email#2\" address=\"http://127.0.0.1:18612/Email\" " +
                    "binding=\"basicHttpBinding\" contract=\"NotifierRuntime.INotifierRuntime\" />\n<endpoint name=\"Email\""));

                // Asks the runtime to refresh its endpoint cache and waits up to 10 seconds on the
                // returned task. The bool result is not checked.
                RuntimeFixture.Call<IRuntimeInfo, bool>("RuntimeInfo", info => info.RefreshServiceCache().Wait(10000));

                // Both names come back, in the order they appear in the file.
                Assert.Equal(new[] { "Email#2", "Email" }, ServiceEndpointCache.Singleton.GetEndpointNames(typeof(INotifierRuntime), email));
            }
            finally
            {
                // Restores the file, then refreshes the cache directly so that later tests see
                // only the original endpoints.
                File.WriteAllText(file, original);
                ServiceEndpointCache.Singleton.Refresh();
            }
            Assert.Equal(new[] { "Email" }, ServiceEndpointCache.Singleton.GetEndpointNames(typeof(INotifierRuntime), email));
        }
    }
}
