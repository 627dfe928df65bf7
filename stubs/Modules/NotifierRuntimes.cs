// Stand-ins for the notifier runtimes Email, SMS, Voice and Mobile and for the reporting runtime (stubs/Modules): each prints what
// reaches it and answers the Dispatcher's DispatcherRuntime with the outcome the `answer` command sets (Succeeded by default).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.MessageData.Reporting;
using TELTATRA.Dispatcher.Runtime.DispatcherRt;
using TELTATRA.Dispatcher.Runtime.NotifierRuntime;
using TELTATRA.Dispatcher.Runtime.ReportingRuntime;

namespace TELTATRA.Modules.StandIns
{
    public abstract class NotifierRuntime : INotifierRuntime
    {
        /// <summary>
        /// The outcome each module answers; no entry: Succeeded; null: no answer.
        /// </summary>
        private static readonly ConcurrentDictionary<string, NotificationOutcome?> Answers = new ConcurrentDictionary<string, NotificationOutcome?>(StringComparer.OrdinalIgnoreCase);

        protected abstract string Type { get; }

        /// <summary>
        /// What reached the notifier and reporting stand-ins, in order: module, operation, connection (or report) and alarm.
        /// </summary>
        public static ConcurrentQueue<(string Module, string Operation, Guid ConnectionId, UniqueAlarmId AlarmId, NotificationEvent Event)> Received { get; } =
            new ConcurrentQueue<(string, string, Guid, UniqueAlarmId, NotificationEvent)>();

        public static void AddCommands()
        {
            Program.Command("answer", "answer <Email|SMS|Voice|Mobile|Reporting> Succeeded|Failed|FailedTryAgain|OtherFailed|none: what that module answers from now on", args =>
                SetAnswer(args[0], args[1].Equals("none", StringComparison.OrdinalIgnoreCase) ? (NotificationOutcome?)null : (NotificationOutcome)Enum.Parse(typeof(NotificationOutcome), args[1], true)));
            Program.Command("renotify", "renotify <Email|SMS|Voice|Mobile> <connectionId> <alarm> [<alarm> ...]: the connection subscribes to the renotifications of those alarms", args =>
            {
                var ids = args.Skip(2).Select(SourceRuntime.IdOf).ToArray();
                Program.Call<IDispatcherRuntime>("DispatcherRuntime", dispatcher =>
                {
                    if (ids.Length == 1)
                        dispatcher.SubscribeRenotifications(Guid.Parse(args[1]), args[0], ids[0]);
                    else
                        dispatcher.SubscribeMultipleRenotifications(Guid.Parse(args[1]), args[0], ids);
                });
                Console.WriteLine($"[{args[0]}] connection {args[1]} subscribed to the renotifications of {string.Join(", ", args.Skip(2))}");
            });
        }

        /// <summary>
        /// What <paramref name="module"/> answers from now on; null: no answer.
        /// </summary>
        public static void SetAnswer(string module, NotificationOutcome? outcome) => Answers[module] = outcome;

        /// <summary>
        /// Answers the Dispatcher about <paramref name="eventId"/> as the module's answer says, after a moment.
        /// </summary>
        public static void Answer(string module, string eventId, Action<IDispatcherRuntime, NotificationResult> inform)
        {
            var outcome = Answers.TryGetValue(module, out var answer) ? answer : NotificationOutcome.Succeeded;
            if (outcome == null)
            {
                Console.WriteLine($"[{module}] no answer for {eventId}");
                return;
            }
            var result = new NotificationResult { Succeeded = outcome == NotificationOutcome.Succeeded, Outcome = outcome.Value, Details = $"{module} stand-in: {outcome}" };
            Task.Run(async () =>
            {
                await Task.Delay(200);
                try
                {
                    Program.Call<IDispatcherRuntime>("DispatcherRuntime", dispatcher => inform(dispatcher, result));
                    Console.WriteLine($"[{module}] answered {outcome} for {eventId}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[{module}] could not answer for {eventId}: {ex.Message}");
                }
            });
        }

        public void PerformNotification(Guid connectionId, NotificationEvent eventData)
        {
            Received.Enqueue((Type, nameof(PerformNotification), connectionId, eventData.AlarmEvent.UniqueAlarmId, eventData));
            Console.WriteLine($"[{Type}] PerformNotification {eventData.Id} to connection {connectionId}: alarm {eventData.AlarmEvent.Alarm.Name} " +
                              $"({(eventData.AlarmEvent.State.IsActive ? "active" : "inactive")}, {(eventData.AlarmEvent.State.IsAcked ? "acked" : "unacked")}), " +
                              $"policy {eventData.StrategyInfo.StrategyName}, tactic {eventData.StrategyInfo.TacticName}, block {eventData.StrategyInfo.BlockIdentifier}");
            Answer(Type, eventData.Id.ToString(), (dispatcher, result) => dispatcher.InformNotificationResult(eventData.Id.ToString(), result));
        }

        public Task PerformNotificationAsync(Guid connectionId, NotificationEvent eventData) => Task.Run(() => PerformNotification(connectionId, eventData));

        public void ExpireAlarm(UniqueAlarmId alarmId)
        {
            Received.Enqueue((Type, nameof(ExpireAlarm), Guid.Empty, alarmId, null));
            Console.WriteLine($"[{Type}] ExpireAlarm {alarmId}");
        }

        public Task ExpireAlarmAsync(UniqueAlarmId alarmId) => Task.Run(() => ExpireAlarm(alarmId));

        public void InvalidateAlarm(UniqueAlarmId alarmId)
        {
            Received.Enqueue((Type, nameof(InvalidateAlarm), Guid.Empty, alarmId, null));
            Console.WriteLine($"[{Type}] InvalidateAlarm {alarmId}");
        }

        public Task InvalidateAlarmAsync(UniqueAlarmId alarmId) => Task.Run(() => InvalidateAlarm(alarmId));

        public void PushReport(string reportEventId, Guid connectionId, Report report) => throw new NotSupportedException();
        public Task PushReportAsync(string reportEventId, Guid connectionId, Report report) => throw new NotSupportedException();
        public void DeliverPulledReport(string requestId, Report report) => throw new NotSupportedException();
        public Task DeliverPulledReportAsync(string requestId, Report report) => throw new NotSupportedException();
        public void DeliverRequestedAlarms(string requestId, AlarmEvent[] events) => throw new NotSupportedException();
        public Task DeliverRequestedAlarmsAsync(string requestId, AlarmEvent[] events) => throw new NotSupportedException();
        public void DeliverEmptyAlarmRequest(string requestId, string description) => throw new NotSupportedException();
        public Task DeliverEmptyAlarmRequestAsync(string requestId, string description) => throw new NotSupportedException();
        public void MarkAlarmRequestCompleted(string requestId) => throw new NotSupportedException();
        public Task MarkAlarmRequestCompletedAsync(string requestId) => throw new NotSupportedException();
    }

    public class EmailNotifierRuntime : NotifierRuntime
    {
        protected override string Type => "Email";
    }

    public class SmsNotifierRuntime : NotifierRuntime
    {
        protected override string Type => "SMS";
    }

    public class VoiceNotifierRuntime : NotifierRuntime
    {
        protected override string Type => "Voice";
    }

    public class MobileNotifierRuntime : NotifierRuntime
    {
        protected override string Type => "Mobile";
    }

    public class ReportingRuntime : IReportingRuntime
    {
        public void PushReport(string reportEventId, Guid reportId, Guid connectionId, string connectionType)
        {
            NotifierRuntime.Received.Enqueue(("Reporting", nameof(PushReport), connectionId, null, null));
            Console.WriteLine($"[Reporting] PushReport {reportEventId}: report {reportId} to {connectionType} connection {connectionId}");
            NotifierRuntime.Answer("Reporting", reportEventId, (dispatcher, result) => dispatcher.InformReportPushResult(reportEventId, result));
        }

        public Task PushReportAsync(string reportEventId, Guid reportId, Guid connectionId, string connectionType) =>
            Task.Run(() => PushReport(reportEventId, reportId, connectionId, connectionType));

        public void InformReportPushResult(string reportEventId, GenericResult result) => throw new NotSupportedException();
        public Task InformReportPushResultAsync(string reportEventId, GenericResult result) => throw new NotSupportedException();
        public void PullReportByName(string reportName, string requestId, string connectionType) => throw new NotSupportedException();
        public Task PullReportByNameAsync(string reportName, string requestId, string connectionType) => throw new NotSupportedException();
        public void PullReportByNumber(int reportNumber, string requestId, string connectionType) => throw new NotSupportedException();
        public Task PullReportByNumberAsync(int reportNumber, string requestId, string connectionType) => throw new NotSupportedException();
        public void PullReportItemsByName(string reportName, string requestId, string connectionType, int[] reportItems) => throw new NotSupportedException();
        public Task PullReportItemsByNameAsync(string reportName, string requestId, string connectionType, int[] reportItems) => throw new NotSupportedException();
        public void PullReportItemsByNumber(int reportNumber, string requestId, string connectionType, int[] reportItems) => throw new NotSupportedException();
        public Task PullReportItemsByNumberAsync(int reportNumber, string requestId, string connectionType, int[] reportItems) => throw new NotSupportedException();
        public void DeliverReportDataItems(string requestId, DataItem[] items) => throw new NotSupportedException();
        public Task DeliverReportDataItemsAsync(string requestId, DataItem[] items) => throw new NotSupportedException();
        public void DeliverReportAlarmItems(string requestId, AlarmItem[] items) => throw new NotSupportedException();
        public Task DeliverReportAlarmItemsAsync(string requestId, AlarmItem[] items) => throw new NotSupportedException();
        public void RequestAlarms(string requestId, string connectionType, string state, int severity) => throw new NotSupportedException();
        public Task RequestAlarmsAsync(string requestId, string connectionType, string state, int severity) => throw new NotSupportedException();
        public void RequestAlarmsWithLabel(string requestId, string connectionType, string state, int severity, string[] labelNames) => throw new NotSupportedException();
        public Task RequestAlarmsWithLabelAsync(string requestId, string connectionType, string state, int severity, string[] labelNames) => throw new NotSupportedException();
        public void RequestAlarmsWithLabelIds(string requestId, string connectionType, string state, int severity, Guid[] labelIds) => throw new NotSupportedException();
        public Task RequestAlarmsWithLabelIdsAsync(string requestId, string connectionType, string state, int severity, Guid[] labelIds) => throw new NotSupportedException();
        public void DeliverAlarmRequest(string requestId, string connectionType, AlarmEvent[] events, bool isFinalResult) => throw new NotSupportedException();
        public Task DeliverAlarmRequestAsync(string requestId, string connectionType, AlarmEvent[] events, bool isFinalResult) => throw new NotSupportedException();
        public void DeliverEmptyAlarmRequest(string requestId, string connectionType, string description) => throw new NotSupportedException();
        public Task DeliverEmptyAlarmRequestAsync(string requestId, string connectionType, string description) => throw new NotSupportedException();
    }
}
