/*
 * Runs acknowledgement, report and peer scenarios against the shared runtime and checks what
 * reaches StandIns.NotifierRuntime, the dispatcher log and a peer service hosted inside the test.
 * Reports collects the connection ids of every message sent to the "Reporting" module, in the
 * order they arrived. ReportsSince waits for new entries beyond a count taken earlier. Log filters
 * DispatcherLogger entries by the alarm's id. Because the received list and the log are shared by
 * every test in the collection, a test takes its count before raising an alarm, and each alarm
 * name is made unique.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Log;
using Xunit;
using StandIns = TELTATRA.Modules.StandIns;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// The Ack, Report and ReportAll blocks, a user's acknowledgement through AlarmAction, and the lead telling its peer Dispatcher.
    /// </summary>
    [Collection(RuntimeCollection.Name)]
    public class AckReportAndPeerTests
    {
        /// <summary>
        /// Waits until at least count + expected report entries exist, then returns every entry
        /// after the first count. It can return more than expected if other reports arrive. For
        /// example, with count 10 and expected 3 it waits for 13 entries and returns entries 10
        /// onward.
        /// </summary>
        internal static List<Guid> ReportsSince(int count, int expected)
        {
            RuntimeFixture.Until(() => Reports().Count >= count + expected);
            return Reports().Skip(count).ToList();
        }

        /// <summary>
        /// Builds a new list from the notifier's received messages on every call, so callers see a
        /// snapshot taken at that moment.
        /// </summary>
        internal static List<Guid> Reports() =>
            StandIns.NotifierRuntime.Received.Where(r => r.Module == "Reporting").Select(r => r.ConnectionId).ToList();

        internal static List<EventLogEntry> Log(string alarm)
        {
            // The log stores alarm ids as strings, so the id that SourceRuntime gives for the name
            // is converted with ToString before matching.
            var id = StandIns.SourceRuntime.IdOf(alarm).ToString();
            return DispatcherLogger.ReadLog().Where(e => e.AlarmId == id).ToList();
        }

        [Fact]
        public void AckBlockHasTheAlarmsSourceAcknowledgeIt()
        {
            var alarm = AlarmToNotificationTests.NewAlarm("ackblock", TestData.ReportPolicy);

            // The acknowledgement happens after the alarm is raised, so the test waits for the
            // Status entry before checking the log.
            RuntimeFixture.Until(() => Log(alarm).Any(e => e.Kind == "Status" && e.Text.Contains("Acked=True")));

            // The Ack entry is logged at Information severity and its text mentions the report.
            Assert.Contains(Log(alarm), e => e.Kind == "Ack" && e.Severity == "Information" && e.Text.Contains("Reported"));
            Assert.Contains(Log(alarm), e => e.Kind == "Status" && e.Text.Contains("Acked=True"));
        }

        [Fact]
        public void UserAcknowledgementIsNotLicensedAndShelvingIsNotImplemented()
        {
            var alarm = AlarmToNotificationTests.NewAlarm("userack", TestData.ExpirePolicy);
            var request = new AckRequestData { AlarmId = StandIns.SourceRuntime.IdOf(alarm), Actor = "operator" };

            // Both requests go through one call on the AlarmAction endpoint, and the result of
            // each task is read inside the lambda.
            var (ack, shelve) = RuntimeFixture.Call<IAlarmAction, (GenericResult, GenericResult)>("AlarmAction",
                action => (action.RequestAck(request).Result, action.Shelve(new ShelveRequestData()).Result));

            Assert.False(ack.Succeeded);
            Assert.Contains("not licensed", ack.Error);
            // A refused acknowledgement must leave no Ack entry for the alarm.
            Assert.DoesNotContain(Log(alarm), e => e.Kind == "Ack");
            Assert.Equal("Not Implemented yet.", shelve.Error);
        }

        [Fact]
        public void ReportBlocksPushTheReportToTheirConnectionAndToTheRolesOnDutyConnections()
        {
            // This is the baseline, taken before the alarm is raised, so that only this alarm's
            // reports are counted.
            var count = Reports().Count;

            AlarmToNotificationTests.NewAlarm("report", TestData.ReportPolicy);

            // ReportPolicy yields three pushes, one for each on-duty connection. The ids are
            // sorted so that arrival order does not matter.
            Assert.Equal(new[] { TestData.EmailA, TestData.SmsB, TestData.VoiceC }, ReportsSince(count, 3).OrderBy(id => id));
        }

        [Fact]
        public void LeadTellsItsPeerOfEachNotificationAndReport()
        {
            // The peer is opened before any alarm is raised so that the lead can reach it while
            // notifying. It is closed in finally so that a failed assertion does not leave the
            // endpoint open.
            var host = new ServiceHost(typeof(PeerDispatcher));
            host.AddServiceEndpoint(typeof(IDispatcherRuntime), new BasicHttpBinding(), "http://127.0.0.1:18611/DispatcherRuntime");
            host.Open();
            try
            {
                var alarm = AlarmToNotificationTests.NewAlarm("lead", TestData.EmailPolicy);
                // The peer must receive this notification event's id, prefixed with "Notification
                // ".
                var notification = RuntimeFixture.Received(alarm, r => r.Any()).Single().Event.Id.ToString();
                // Two report alarms with ReportPolicy, at three pushes each, give six report
                // events to the peer.
                AlarmToNotificationTests.NewAlarm("leadreport", TestData.ReportPolicy);
                AlarmToNotificationTests.NewAlarm("leadreport", TestData.ReportPolicy);

                RuntimeFixture.Until(() => PeerDispatcher.Told.Count(t => t.StartsWith("Report", StringComparison.Ordinal)) >= 6);

                Assert.Contains("Notification " + notification, PeerDispatcher.Told);
                // Distinct shows that the six Report entries carry six different event ids, so no
                // report was told twice.
                Assert.Equal(6, PeerDispatcher.Told.Where(t => t.StartsWith("Report", StringComparison.Ordinal)).Distinct().Count());
                // a peer on another machine may listen on the port of this one
                Assert.False(ServiceEndpointCache.Singleton.IsLocal(new Uri("http://peer.example:18610/DispatcherRuntime")));
            }
            finally
            {
                host.Close();
            }
        }

        /// <summary>
        /// The peer Dispatcher of the test configuration's endpoint Dispatcher#2: it keeps what the lead tells it.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        public class PeerDispatcher : IDispatcherRuntime
        {
            /// <summary>
            /// This field is static because the host creates the service instance itself, so the
            /// test can only read what was told through the type. It is a ConcurrentQueue because
            /// the service calls arrive on other threads.
            /// </summary>
            public static readonly ConcurrentQueue<string> Told = new ConcurrentQueue<string>();

            public void InformNotificationRequested(string notificationEventId) => Told.Enqueue("Notification " + notificationEventId);

            public void InformReportPushRequested(string reportEventId) => Told.Enqueue("Report " + reportEventId);

            /// <summary>
            /// The remaining members throw NotSupportedException, so only the two Inform calls
            /// above are recorded.
            /// </summary>
            public void InformNotificationResult(string notificationEventId, NotificationResult result) => throw new NotSupportedException();
            public void SubscribeRenotifications(Guid connectionId, string connectionType, UniqueAlarmId alarmId) => throw new NotSupportedException();
            public void SubscribeMultipleRenotifications(Guid connectionId, string connectionType, List<UniqueAlarmId> alarmIds) => throw new NotSupportedException();
            public void InformReportPushResult(string reportEventId, NotificationResult result) => throw new NotSupportedException();
            public void SubscribeUpdates(Guid connectionId, string connectionType, UniqueAlarmId alarmId) => throw new NotSupportedException();
            public void SubscribeMultipleUpdates(Guid connectionId, string connectionType, List<UniqueAlarmId> alarmIds) => throw new NotSupportedException();
        }
    }
}
