/*
 * Writes the configuration the runtime starts from: schedules, roles, a label, four connections,
 * tactics built from blocks and links, a callout basic tactic and notification policies. The
 * fixture calls Write once before the runtime starts, and all of it goes through
 * DataStore.Singleton.Save. The public ids let tests raise alarms under a known policy and check
 * which connection was used. Tests also reuse Tactic, Policy, Row and Connection to store further
 * objects of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Helpers;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// The Dispatcher configuration the runtime tests start with, written to the data file before the runtime starts.
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// The Never schedule has no appointments, so connections on it are never on duty.
        /// </summary>
        public static readonly Guid Never = new Guid("50000000-0000-0000-0000-000000000003");
        public static readonly Guid Operators = new Guid("90000000-0000-0000-0000-000000000001"), Engineers = new Guid("90000000-0000-0000-0000-000000000002");
        public static readonly Guid Label = new Guid("80000000-0000-0000-0000-000000000001");
        /// <summary>
        /// EmailA belongs to the operators. SmsB and VoiceC belong to the engineers, on the Always
        /// schedule. OffDutyEmailD belongs to the engineers but is on Never.
        /// </summary>
        public static readonly Guid EmailA = new Guid("60000000-0000-0000-0000-000000000001"), SmsB = new Guid("60000000-0000-0000-0000-000000000002"),
            VoiceC = new Guid("60000000-0000-0000-0000-000000000003"), OffDutyEmailD = new Guid("60000000-0000-0000-0000-000000000004");
        public static readonly Guid NotifyEmail = new Guid("20000000-0000-0000-0000-000000000001"), NotifyEngineers = new Guid("20000000-0000-0000-0000-000000000002"),
            Flow = new Guid("20000000-0000-0000-0000-000000000003"), Callout = new Guid("40000000-0000-0000-0000-000000000001");
        public static readonly Guid EmailPolicy = new Guid("10000000-0000-0000-0000-000000000001"), FlowPolicy = new Guid("10000000-0000-0000-0000-000000000002"),
            EngineersPolicy = new Guid("10000000-0000-0000-0000-000000000003"), CalloutPolicy = new Guid("10000000-0000-0000-0000-000000000004"),
            RenotifyPolicy = new Guid("10000000-0000-0000-0000-000000000005"), ExpirePolicy = new Guid("10000000-0000-0000-0000-000000000006"),
            SimplifiedPolicy = new Guid("10000000-0000-0000-0000-000000000007"), ReportPolicy = new Guid("10000000-0000-0000-0000-000000000008");
        public static readonly Guid ReportAndAck = new Guid("20000000-0000-0000-0000-000000000004"), Report = new Guid("a0000000-0000-0000-0000-000000000001");

        /// <summary>
        /// Counter behind Next. Being static, it keeps counting across Write and the tests' later
        /// calls, so generated ids do not repeat within the process.
        /// </summary>
        private static int _id;

        public static void Write()
        {
            var items = new List<DtoBase>
            {
                new ScheduleDto { Id = Win911Defaults.ScheduleAlways, Name = "Always", AppointmentCollection = new List<AppointmentDto> { new AppointmentDto {
                    // A single all-day appointment that repeats daily on every weekday, which
                    // keeps this schedule on duty.
                    Id = Next(), Start = new DateTime(2020, 1, 1), End = new DateTime(2020, 1, 2), IsAllDayEvent = true,
                    RecurrenceCollection = new List<RecurrenceDto> { new RecurrenceDto { Id = Next(), Frequency = "Daily", Interval = 1, DaysOfWeekMask = "AllDays" } } } } },
                new ScheduleDto { Id = Never, Name = "Never", AppointmentCollection = new List<AppointmentDto>() },
                new RoleDto { Id = Operators, Name = "Operators" },
                new RoleDto { Id = Engineers, Name = "Engineers" },
                new LabelDto { Id = Label, Name = "Boilers" },
                Connection(EmailA, "Email", Win911Defaults.ScheduleAlways, Operators),
                Connection(SmsB, "SMS", Win911Defaults.ScheduleAlways, Engineers),
                Connection(VoiceC, "Voice", Win911Defaults.ScheduleAlways, Engineers),
                Connection(OffDutyEmailD, "Email", Never, Engineers)
            };

            Tactic(items, Guid.Empty, "Notify all", new NotifyAllBlockDto { OutPort = "Out" });
            // A synchronous e-mail to EmailA, with 1 retry, a 2-second timeout and 100 ms between
            // attempts.
            Tactic(items, NotifyEmail, "Notify e-mail", new NotificationBlockDto { OutPort = "Out", ConnectionId = EmailA, ConnectionType = "Email",
                IsSynchronous = true, Retries = 1, Timeout = TimeSpan.FromSeconds(2), DelayBetween = TimeSpan.FromMilliseconds(100) });
            // Notifies every engineer connection, then waits 200 ms before leaving the block.
            Tactic(items, NotifyEngineers, "Notify engineers", new NotifyAllBlockDto { OutPort = "Out", RoleId = Engineers, DelayAfter = TimeSpan.FromMilliseconds(200) });

            // Flow: Start, Delay, Loop twice around the sub tactic Notify e-mail, then SMS for a severe alarm, voice for another.
            var start = Block(items, Flow, new StartBlockDto { OutPort = "Out" });
            var delay = Block(items, Flow, new DelayBlockDto { OutPort = "Out", Duration = TimeSpan.FromMilliseconds(100) });
            // "Again" leads to the sub tactic, which links back here. "Exit" leads on to the
            // severity decision.
            var loop = Block(items, Flow, new LoopBlockDto { TrueOutPort = "Exit", FalseOutPort = "Again", LoopCount = 3 });
            var sub = Block(items, Flow, new SubTacticBlockDto { OutPort = "Out", SubTacticId = NotifyEmail });
            // Routes to SMS on the "Severe" port and to voice on the "Mild" port, compared against
            // a threshold of 500.
            var severe = Block(items, Flow, new SeverityDecisionBlockDto { TrueOutPort = "Severe", FalseOutPort = "Mild", Threshold = 500 });
            var sms = Block(items, Flow, new NotificationBlockDto { OutPort = "Out", ConnectionId = SmsB, ConnectionType = "SMS" });
            var voice = Block(items, Flow, new NotificationBlockDto { OutPort = "Out", ConnectionId = VoiceC, ConnectionType = "Voice" });
            var end = Block(items, Flow, new EndBlockDto());
            items.Add(new TacticDto { Id = Flow, Name = "Flow", Links = new List<BlockToBlockDto> {
                Link(start, "Out", delay), Link(delay, "Out", loop), Link(loop, "Again", sub), Link(sub, "Out", loop), Link(loop, "Exit", severe),
                Link(severe, "Severe", sms), Link(severe, "Mild", voice), Link(sms, "Out", end), Link(voice, "Out", end) } });

            // Report and ack: a report to e-mail A, the same report to the engineers on duty, then the alarm acknowledged at its source.
            var first = Block(items, ReportAndAck, new StartBlockDto { OutPort = "Out" });
            // The report and the report-to-all block use the same report id. One targets EmailA,
            // the other the engineers' role.
            var report = Block(items, ReportAndAck, new ReportBlockDto { OutPort = "Out", ConnectionId = EmailA, ConnectionType = "Email", ReportId = Report });
            var reportAll = Block(items, ReportAndAck, new ReportAllBlockDto { OutPort = "Out", RoleId = Engineers, ReportId = Report });
            var ack = Block(items, ReportAndAck, new AckBlockDto { OutPort = "Out", Comment = "Reported" });
            var last = Block(items, ReportAndAck, new EndBlockDto());
            items.Add(new TacticDto { Id = ReportAndAck, Name = "Report and ack", Links = new List<BlockToBlockDto> {
                Link(first, "Out", report), Link(report, "Out", reportAll), Link(reportAll, "Out", ack), Link(ack, "Out", last) } });

            // The entries are listed out of order. By Order, e-mail comes first and voice second.
            // The callout starts after 100 ms and repeats once, 2 seconds later.
            items.Add(new BasicTacticDto { Id = Callout, Name = "Callout", InitialDelay = TimeSpan.FromMilliseconds(100), Repeats = 1, RepeatDelay = TimeSpan.FromSeconds(2),
                CalloutEntryCollection = new List<CalloutEntryDto> {
                    new CalloutEntryDto { Id = Next(), Order = 2, ConnectionId = VoiceC, ConnectionType = "Voice" },
                    new CalloutEntryDto { Id = Next(), Order = 1, ConnectionId = EmailA, ConnectionType = "Email" } } });

            items.Add(Policy(Win911Defaults.NotificationPolicyNotifyAllContacts, Guid.Empty, Row("New", "StartTactic", Guid.Empty), Row("Terminal", "StopTacticActionAndExit")));
            items.Add(Policy(EmailPolicy, NotifyEmail, Row("New", "StartTactic", NotifyEmail), Row("Terminal", "StopTacticActionAndExit")));
            items.Add(Policy(FlowPolicy, Flow, Row("New", "StartTactic", Flow), Row("Terminal", "StopTacticActionAndExit")));
            items.Add(Policy(EngineersPolicy, NotifyEngineers, Row("New", "StartTactic", NotifyEngineers), Row("Terminal", "StopTacticActionAndExit")));
            // A condition change restarts the callout tactic, besides starting it on New.
            items.Add(Policy(CalloutPolicy, Callout, Row("New", "StartTactic", Callout), Row("ConditionChanged", "RestartTactic", Callout),
                Row("Terminal", "StopTacticActionAndExit")));
            // The Recurrence row carries a one-second SubCondition for re-notifying.
            items.Add(Policy(RenotifyPolicy, NotifyEmail, Row("New", "StartTactic", NotifyEmail), Row("Recurrence", "ReNotify", sub: TimeSpan.FromSeconds(1)),
                Row("Terminal", "StopTacticActionAndExit")));
            // Unlike the other policies, this one has no Terminal row.
            items.Add(Policy(ExpirePolicy, NotifyEmail, Row("New", "StartTactic", NotifyEmail)));
            items.Add(Policy(ReportPolicy, ReportAndAck, Row("New", "StartTactic", ReportAndAck), Row("Terminal", "StopTacticActionAndExit")));
            // Has no condition rows. It relies on the simplified flags set below instead.
            var simplified = Policy(SimplifiedPolicy, NotifyEmail);
            simplified.IsSimplified = true;
            simplified.StateChangeBehavior = "Renotify";
            simplified.AutoAckOnInactivation = true;
            items.Add(simplified);

            foreach (var item in items)
                DataStore.Singleton.Save(item);
        }

        /// <summary>
        /// Yields ids with a fixed prefix and the counter zero-padded to twelve digits. For
        /// example, the 7th call ends in 000000000007.
        /// </summary>
        private static Guid Next() => new Guid($"f0000000-0000-0000-0000-{++_id:D12}");

        /// <summary>
        /// The name and connection string are built from the type and the id's last character. For
        /// EmailA, that gives "Email 1" and "email-1".
        /// </summary>
        internal static GeneralConnectionDto Connection(Guid id, string type, Guid schedule, Guid role) =>
            new GeneralConnectionDto { Id = id, Type = type, Name = $"{type} {id.ToString().Last()}", ConnectionString = $"{type.ToLowerInvariant()}-{id.ToString().Last()}", Schedule = schedule, Roles = new List<Guid> { role } };

        /// <summary>
        /// Assigns the block a new id and its tactic, adds it to the items, and returns it for
        /// linking.
        /// </summary>
        private static BlockDto Block(List<DtoBase> items, Guid tactic, BlockDto block)
        {
            block.Id = Next();
            block.TacticId = tactic;
            items.Add(block);
            return block;
        }

        /// <summary>
        /// Each link gets its own id and records the category of both ends, taken from their DTO
        /// types.
        /// </summary>
        private static BlockToBlockDto Link(BlockDto from, string port, BlockDto to) =>
            new BlockToBlockDto { Id = Next(), FromId = from.Id, FromCategory = Category(from), FromPort = port, ToId = to.Id, ToCategory = Category(to) };

        /// <summary>
        /// The block type's name without "BlockDto". For example, SubTacticBlockDto gives
        /// "SubTactic".
        /// </summary>
        private static string Category(BlockDto block) => block.GetType().Name.Replace("BlockDto", string.Empty);

        /// <summary>
        /// A tactic of Start, <paramref name="block"/> and End.
        /// </summary>
        internal static void Tactic(List<DtoBase> items, Guid id, string name, BlockDto block)
        {
            // Both links use the port "Out", so the middle block must have OutPort "Out" for its
            // link to match.
            var start = Block(items, id, new StartBlockDto { OutPort = "Out" });
            Block(items, id, block);
            var end = Block(items, id, new EndBlockDto());
            items.Add(new TacticDto { Id = id, Name = name, Links = new List<BlockToBlockDto> { Link(start, "Out", block), Link(block, "Out", end) } });
        }

        /// <summary>
        /// A tactic association is created only when a tactic is given. SubCondition defaults to
        /// zero.
        /// </summary>
        internal static StrategyPolicyDto Row(string condition, string action, Guid? tactic = null, TimeSpan sub = default) =>
            new StrategyPolicyDto { Id = Next(), Condition = condition, Action = action, SubCondition = sub,
                TacticAssociation = tactic == null ? null : new StrategyPolicyToTacticDto { Id = Next(), TacticId = tactic.Value } };

        /// <summary>
        /// The name uses the first eight characters of the id. All four active/inactive and ack
        /// flags are on, with StateChangeBehavior "None".
        /// </summary>
        internal static NotificationPolicyDto Policy(Guid id, Guid tactic, params StrategyPolicyDto[] rows) =>
            new NotificationPolicyDto { Id = id, Name = "Policy " + id.ToString().Substring(0, 8), TacticId = tactic, StateChangeBehavior = "None",
                ActiveUnack = true, ActiveAck = true, InactiveUnack = true, InactiveAck = true, PolicyCollection = rows.ToList() };
    }
}
