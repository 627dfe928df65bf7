// Stand-in for a source module (stubs/Modules): typed commands send alarm events to the Dispatcher's EventSink; it takes RequestAck,
// marks the alarm acked and sends the changed event back.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.MessageData.Reporting;
using TELTATRA.Dispatcher.Runtime.SourceRuntime;

namespace TELTATRA.Modules.StandIns
{
    public class SourceRuntime : ISourceRuntime
    {
        public const string SourceType = "Source";
        private static readonly ConcurrentDictionary<string, (Guid Policy, AlarmEvent Event)> Alarms = new ConcurrentDictionary<string, (Guid, AlarmEvent)>(StringComparer.OrdinalIgnoreCase);

        public static void AddCommands()
        {
            Program.Command("alarm", "alarm <name> <policyId> [severity] [labelId,...]: a new active, unacknowledged alarm", args =>
            {
                var now = DateTime.Now;
                var alarm = new AlarmEvent
                {
                    UniqueAlarmId = new UniqueAlarmId { SourceType = SourceType, SubSystem = "Plant", LinkName = "Link1", AlarmLifetimeId = $"{args[0]}-{now.Ticks}" },
                    Alarm = new AlarmInfo { Name = args[0] },
                    Condition = new ConditionInfo { Name = "HI", Severity = args.Length > 2 ? int.Parse(args[2]) : 500 },
                    State = new AlarmState { IsActive = true },
                    Changes = new AlarmChanges { LastStateChangeTime = now, ChangeActive = true },
                    Vtq = new Vtq { EventTime = now },
                    ActiveTime = now,
                    Labels = args.Length > 3 ? args[3].Split(',').Select(id => new LabelInfo { Id = Guid.Parse(id) }).ToList() : new List<LabelInfo>()
                };
                Alarms[args[0]] = (Guid.Parse(args[1]), alarm);
                Send(args[0]);
            });
            Program.Command("change", "change <name> active|inactive|ack|unack|suppress|unsuppress|condition [actor]: a changed event of the alarm", args =>
            {
                var alarm = Alarms[args[0]].Event;
                var changes = new AlarmChanges { LastStateChangeTime = DateTime.Now };
                switch (args[1].ToLowerInvariant())
                {
                    case "active": alarm.State.IsActive = changes.ChangeActive = true; alarm.ActiveTime = DateTime.Now; break;
                    case "inactive": alarm.State.IsActive = false; changes.ChangeActive = true; break;
                    case "ack": alarm.State.IsAcked = changes.ChangeAcked = true; alarm.Actor = args.Length > 2 ? args[2] : "operator"; break;
                    case "unack": alarm.State.IsAcked = false; changes.ChangeAcked = true; break;
                    case "suppress": alarm.State.IsSuppressed = changes.ChangeSuppressed = true; break;
                    case "unsuppress": alarm.State.IsSuppressed = false; changes.ChangeSuppressed = true; break;
                    case "condition": alarm.Condition.Name = alarm.Condition.Name == "HI" ? "HIHI" : "HI"; changes.ChangeCondition = true; break;
                    default: throw new ArgumentException($"Unknown change '{args[1]}'.");
                }
                alarm.Changes = changes;
                alarm.Vtq.EventTime = changes.LastStateChangeTime;
                Send(args[0]);
            });
            Program.Command("expire", "expire <name>: the alarm has left the source", args =>
                Program.Call<IEventSink>("EventSink", sink => sink.ExpireAlarm(Alarms[args[0]].Event.UniqueAlarmId)));
            Program.Command("invalidate", "invalidate <name>: the alarm's events are no longer valid", args =>
                Program.Call<IEventSink>("EventSink", sink => sink.InvalidateEvent(Alarms[args[0]].Event.UniqueAlarmId)));
            Program.Command("invalidateall", "invalidateall: every event of this source link is no longer valid", args =>
                Program.Call<IEventSink>("EventSink", sink => sink.InvalidateAllEvents(SourceType, "Plant", "Link1")));
            Program.Command("alarms", "alarms: the source's alarms and their states", args =>
            {
                foreach (var alarm in Alarms)
                    Console.WriteLine($"  {alarm.Key}: {Describe(alarm.Value.Event)} (policy {alarm.Value.Policy})");
            });
        }

        private static string Describe(AlarmEvent alarm) =>
            $"{alarm.UniqueAlarmId.AlarmLifetimeId} {(alarm.State.IsActive ? "active" : "inactive")}, {(alarm.State.IsAcked ? "acked" : "unacked")}{(alarm.State.IsSuppressed ? ", suppressed" : "")}, severity {alarm.Condition.Severity}";

        private static void Send(string name)
        {
            var (policy, alarm) = Alarms[name];
            Program.Call<IEventSink>("EventSink", sink => sink.DispatchEvent(policy, alarm));
            Console.WriteLine($"[Source] sent {Describe(alarm)}");
        }

        public GenericResult RequestAck(AckRequestData ackRequestData)
        {
            var entry = Alarms.FirstOrDefault(a => a.Value.Event.UniqueAlarmId.Equals(ackRequestData.AlarmId));
            if (entry.Key == null)
            {
                Console.WriteLine($"[Source] RequestAck for unknown alarm {ackRequestData.AlarmId}");
                return new GenericResult($"Alarm {ackRequestData.AlarmId} is unknown to the source.");
            }
            Console.WriteLine($"[Source] RequestAck of {entry.Key} by {ackRequestData.Actor}: {ackRequestData.Comment}");
            var alarm = entry.Value.Event;
            if (alarm.State.IsAcked)
                return new GenericResult($"Alarm {entry.Key} is already acknowledged.");
            alarm.State.IsAcked = true;
            alarm.Actor = ackRequestData.Actor;
            alarm.Comment = ackRequestData.Comment;
            alarm.Changes = new AlarmChanges { LastStateChangeTime = DateTime.Now, ChangeAcked = true };
            alarm.Vtq.EventTime = alarm.Changes.LastStateChangeTime;
            Task.Run(() => Send(entry.Key));
            return new GenericResult(true);
        }

        public Task<GenericResult> RequestAckAsync(AckRequestData ackRequestData) => Task.FromResult(RequestAck(ackRequestData));

        public GenericResult Shelve(ShelveRequestData requestData) => throw new NotSupportedException();
        public Task<GenericResult> ShelveAsync(ShelveRequestData requestData) => throw new NotSupportedException();
        public GenericResult Unshelve(ShelveRequestData requestData) => throw new NotSupportedException();
        public Task<GenericResult> UnshelveAsync(ShelveRequestData requestData) => throw new NotSupportedException();
        public GenericResult ShelveGroup(ShelveGroupRequestData requestData) => throw new NotSupportedException();
        public Task<GenericResult> ShelveGroupAsync(ShelveGroupRequestData requestData) => throw new NotSupportedException();
        public GenericResult UnshelveGroup(ShelveGroupRequestData requestData) => throw new NotSupportedException();
        public Task<GenericResult> UnshelveGroupAsync(ShelveGroupRequestData requestData) => throw new NotSupportedException();
        public void Unsubscribe(UniqueAlarmId uniqueAlarmId) => throw new NotSupportedException();
        public Task UnsubscribeAsync(UniqueAlarmId uniqueAlarmId) => throw new NotSupportedException();
        public void RequestReportItems(string requestId, ReportItemKey[] items) => throw new NotSupportedException();
        public Task RequestReportItemsAsync(string requestId, ReportItemKey[] items) => throw new NotSupportedException();
        public void RequestAlarms(string requestId, string connectionType, string state, int severity) => throw new NotSupportedException();
        public Task RequestAlarmsAsync(string requestId, string connectionType, string state, int severity) => throw new NotSupportedException();
        public void RequestAlarmsWithClass(string requestId, string connectionType, string state, int severity, Guid[] classes) => throw new NotSupportedException();
        public Task RequestAlarmsWithClassAsync(string requestId, string connectionType, string state, int severity, Guid[] classes) => throw new NotSupportedException();
    }
}
