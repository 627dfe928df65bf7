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
                NewAlarm(args[0], Guid.Parse(args[1]), args.Length > 2 ? int.Parse(args[2]) : 500,
                    args.Length > 3 ? args[3].Split(',').Select(Guid.Parse).ToArray() : new Guid[0]));
            Program.Command("change", "change <name> active|inactive|ack|unack|suppress|unsuppress|condition [actor]: a changed event of the alarm", args =>
                Change(args[0], args[1], args.Length > 2 ? args[2] : "operator"));
            Program.Command("expire", "expire <name>: the alarm has left the source", args =>
                Program.CallEach<IEventSink>("EventSink", sink => sink.ExpireAlarm(IdOf(args[0]))));
            Program.Command("invalidate", "invalidate <name>: the alarm's events are no longer valid", args =>
                Program.CallEach<IEventSink>("EventSink", sink => sink.InvalidateEvent(IdOf(args[0]))));
            Program.Command("invalidateall", "invalidateall: every event of this source link is no longer valid", args =>
                Program.CallEach<IEventSink>("EventSink", sink => sink.InvalidateAllEvents(SourceType, "Plant", "Link1")));
            Program.Command("alarms", "alarms: the source's alarms and their states", args =>
            {
                foreach (var alarm in Alarms)
                    Console.WriteLine($"  {alarm.Key}: {Describe(alarm.Value.Event)} (policy {alarm.Value.Policy})");
            });
        }

        /// <summary>
        /// Sends the event of a new active, unacknowledged alarm of the policy <paramref name="policy"/> to the Dispatcher.
        /// </summary>
        public static void NewAlarm(string name, Guid policy, int severity, params Guid[] labels)
        {
            var now = DateTime.Now;
            var alarm = new AlarmEvent
            {
                UniqueAlarmId = new UniqueAlarmId { SourceType = SourceType, SubSystem = "Plant", LinkName = "Link1", AlarmLifetimeId = $"{name}-{now.Ticks}" },
                Alarm = new AlarmInfo { Name = name },
                Condition = new ConditionInfo { Name = "HI", Severity = severity },
                State = new AlarmState { IsActive = true },
                Changes = new AlarmChanges { LastStateChangeTime = now, ChangeActive = true },
                Vtq = new Vtq { EventTime = now },
                ActiveTime = now,
                Labels = labels.Select(id => new LabelInfo { Id = id }).ToList()
            };
            Alarms[name] = (policy, alarm);
            Send(name);
        }

        /// <summary>
        /// Changes the alarm (active, inactive, ack, unack, suppress, unsuppress or condition) and sends the changed event.
        /// </summary>
        public static void Change(string name, string change, string actor = "operator")
        {
            var alarm = Alarms[name].Event;
            var changes = new AlarmChanges { LastStateChangeTime = DateTime.Now };
            switch (change.ToLowerInvariant())
            {
                case "active": alarm.State.IsActive = changes.ChangeActive = true; alarm.ActiveTime = DateTime.Now; break;
                case "inactive": alarm.State.IsActive = false; changes.ChangeActive = true; break;
                case "ack": alarm.State.IsAcked = changes.ChangeAcked = true; alarm.Actor = actor; break;
                case "unack": alarm.State.IsAcked = false; changes.ChangeAcked = true; break;
                case "suppress": alarm.State.IsSuppressed = changes.ChangeSuppressed = true; break;
                case "unsuppress": alarm.State.IsSuppressed = false; changes.ChangeSuppressed = true; break;
                case "condition": alarm.Condition.Name = alarm.Condition.Name == "HI" ? "HIHI" : "HI"; changes.ChangeCondition = true; break;
                default: throw new ArgumentException($"Unknown change '{change}'.");
            }
            alarm.Changes = changes;
            alarm.Vtq.EventTime = changes.LastStateChangeTime;
            Send(name);
        }

        /// <summary>
        /// The id of the alarm named <paramref name="name"/> by the commands.
        /// </summary>
        public static UniqueAlarmId IdOf(string name) => Alarms[name].Event.UniqueAlarmId;

        private static string Describe(AlarmEvent alarm) =>
            $"{alarm.UniqueAlarmId.AlarmLifetimeId} {(alarm.State.IsActive ? "active" : "inactive")}, {(alarm.State.IsAcked ? "acked" : "unacked")}{(alarm.State.IsSuppressed ? ", suppressed" : "")}, severity {alarm.Condition.Severity}";

        private static void Send(string name)
        {
            var (policy, alarm) = Alarms[name];
            Program.CallEach<IEventSink>("EventSink", sink => sink.DispatchEvent(policy, alarm));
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
