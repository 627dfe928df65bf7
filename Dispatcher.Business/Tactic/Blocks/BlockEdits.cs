/*
 * Defines one concrete class per kind of tactic block, each joining a CSLA managed-property base
 * with that block's interface. Blocks with a single exit derive from OutPortBlockEditBase and
 * carry OutPort. Decision and loop blocks derive from DecisionBlockEditBase and carry TrueOutPort
 * and FalseOutPort. End and Comment blocks carry only TacticId. Category is the type name minus
 * its trailing "BlockEdit": NotificationBlockEdit (21 characters) minus 9 gives "Notification", so
 * renaming a class changes its category. Connection, role, label and schedule associations return
 * null for a Guid.Empty id, while report and sub-tactic associations are always built.
 */
using System;
using Csla;
using TELTATRA.Dispatcher.Business.Enumerations;
using TELTATRA.Dispatcher.Business.ValueObjects;

namespace TELTATRA.Dispatcher.Business.Tactic.Blocks
{
    /// <summary>A Start block of a tactic.</summary>
    [Serializable]
    public class StartBlockEdit : OutPortBlockEditBase<StartBlockEdit>, IStartBlock
    {
    }

    /// <summary>An End block of a tactic.</summary>
    [Serializable]
    public class EndBlockEdit : BlockEditBase<EndBlockEdit>, IEndBlock
    {
    }

    /// <summary>A Comment block of a tactic.</summary>
    [Serializable]
    public class CommentBlockEdit : BlockEditBase<CommentBlockEdit>, ICommentBlock
    {
    }

    /// <summary>A Notification block of a tactic.</summary>
    [Serializable]
    public class NotificationBlockEdit : OutPortBlockEditBase<NotificationBlockEdit>, INotificationBlock
    {
        /// <summary>
        /// Static registrations belong to each class. NotifyAll, Report and ReportAll register
        /// their own IgnoreSchedulesProperty and similar fields, so the fields stay separate per
        /// class even though the names repeat.
        /// </summary>
        public static readonly PropertyInfo<bool> IgnoreSchedulesProperty = RegisterProperty<bool>(c => c.IgnoreSchedules);

        public static readonly PropertyInfo<bool> IsSynchronousProperty = RegisterProperty<bool>(c => c.IsSynchronous);

        public static readonly PropertyInfo<int> RetriesProperty = RegisterProperty<int>(c => c.Retries);

        /// <summary>
        /// Timeout is a TimeSpan here and in NotifyAllBlockEdit, but an int in ReportBlockEdit and
        /// ReportAllBlockEdit. Code that reads Timeout by name across block kinds must allow for
        /// the two types.
        /// </summary>
        public static readonly PropertyInfo<TimeSpan> TimeoutProperty = RegisterProperty<TimeSpan>(c => c.Timeout);

        public static readonly PropertyInfo<TimeSpan> DelayBetweenProperty = RegisterProperty<TimeSpan>(c => c.DelayBetween);

        public static readonly PropertyInfo<Guid> ConnectionIdProperty = RegisterProperty<Guid>(c => c.ConnectionId);

        public static readonly PropertyInfo<string> ConnectionTypeProperty = RegisterProperty<string>(c => c.ConnectionType);

        public bool IgnoreSchedules => GetProperty(IgnoreSchedulesProperty);

        public bool IsSynchronous => GetProperty(IsSynchronousProperty);

        public int Retries => GetProperty(RetriesProperty);

        public TimeSpan Timeout => GetProperty(TimeoutProperty);

        public TimeSpan DelayBetween => GetProperty(DelayBetweenProperty);

        public Guid ConnectionId => GetProperty(ConnectionIdProperty);

        public string ConnectionType => GetProperty(ConnectionTypeProperty);

        /// <summary>
        /// A new association object is created on every read. When ConnectionId equals Guid.Empty
        /// this returns null, whatever ConnectionType holds.
        /// </summary>
        public ConnectionAssociation AssociatedConnection => ConnectionId == Guid.Empty ? null : new ConnectionAssociation { ConnectionId = ConnectionId, ConnectionType = ConnectionType };
    }

    /// <summary>A NotifyAll block of a tactic.</summary>
    [Serializable]
    public class NotifyAllBlockEdit : OutPortBlockEditBase<NotifyAllBlockEdit>, INotifyAllBlock
    {
        public static readonly PropertyInfo<bool> IgnoreSchedulesProperty = RegisterProperty<bool>(c => c.IgnoreSchedules);

        public static readonly PropertyInfo<bool> IsSynchronousProperty = RegisterProperty<bool>(c => c.IsSynchronous);

        public static readonly PropertyInfo<int> RetriesProperty = RegisterProperty<int>(c => c.Retries);

        public static readonly PropertyInfo<TimeSpan> TimeoutProperty = RegisterProperty<TimeSpan>(c => c.Timeout);

        public static readonly PropertyInfo<TimeSpan> DelayBetweenProperty = RegisterProperty<TimeSpan>(c => c.DelayBetween);

        /// <summary>
        /// DelayAfter exists only on the NotifyAll and ReportAll blocks, next to DelayBetween.
        /// </summary>
        public static readonly PropertyInfo<TimeSpan> DelayAfterProperty = RegisterProperty<TimeSpan>(c => c.DelayAfter);

        public static readonly PropertyInfo<Guid> RoleIdProperty = RegisterProperty<Guid>(c => c.RoleId);

        public bool IgnoreSchedules => GetProperty(IgnoreSchedulesProperty);

        public bool IsSynchronous => GetProperty(IsSynchronousProperty);

        public int Retries => GetProperty(RetriesProperty);

        public TimeSpan Timeout => GetProperty(TimeoutProperty);

        public TimeSpan DelayBetween => GetProperty(DelayBetweenProperty);

        public TimeSpan DelayAfter => GetProperty(DelayAfterProperty);

        public Guid RoleId => GetProperty(RoleIdProperty);

        /// <summary>
        /// Returns null when RoleId is Guid.Empty. Otherwise each read creates a new
        /// RoleAssociation instance carrying the same id.
        /// </summary>
        public RoleAssociation AssociatedRole => RoleId == Guid.Empty ? null : new RoleAssociation { RoleId = RoleId };
    }

    /// <summary>A Report block of a tactic.</summary>
    [Serializable]
    public class ReportBlockEdit : OutPortBlockEditBase<ReportBlockEdit>, IReportBlock
    {
        public static readonly PropertyInfo<bool> IgnoreSchedulesProperty = RegisterProperty<bool>(c => c.IgnoreSchedules);

        public static readonly PropertyInfo<bool> IsSynchronousProperty = RegisterProperty<bool>(c => c.IsSynchronous);

        public static readonly PropertyInfo<int> RetriesProperty = RegisterProperty<int>(c => c.Retries);

        /// <summary>
        /// An int, unlike the TimeSpan Timeout of the Notification and NotifyAll blocks; its unit
        /// is not stated in this class.
        /// </summary>
        public static readonly PropertyInfo<int> TimeoutProperty = RegisterProperty<int>(c => c.Timeout);

        public static readonly PropertyInfo<TimeSpan> DelayBetweenProperty = RegisterProperty<TimeSpan>(c => c.DelayBetween);

        public static readonly PropertyInfo<Guid> ConnectionIdProperty = RegisterProperty<Guid>(c => c.ConnectionId);

        public static readonly PropertyInfo<string> ConnectionTypeProperty = RegisterProperty<string>(c => c.ConnectionType);

        public static readonly PropertyInfo<Guid> ReportIdProperty = RegisterProperty<Guid>(c => c.ReportId);

        public bool IgnoreSchedules => GetProperty(IgnoreSchedulesProperty);

        public bool IsSynchronous => GetProperty(IsSynchronousProperty);

        /// <summary>
        /// The only property with a setter among these block classes.
        /// </summary>
        public int Retries
        {
            get => GetProperty(RetriesProperty);
            // LoadProperty stores the value directly, without running CSLA business rules or
            // authorization checks on it.
            set => LoadProperty(RetriesProperty, value);
        }

        public int Timeout => GetProperty(TimeoutProperty);

        public TimeSpan DelayBetween => GetProperty(DelayBetweenProperty);

        public Guid ConnectionId => GetProperty(ConnectionIdProperty);

        public string ConnectionType => GetProperty(ConnectionTypeProperty);

        public Guid ReportId => GetProperty(ReportIdProperty);

        public ConnectionAssociation AssociatedConnection => ConnectionId == Guid.Empty ? null : new ConnectionAssociation { ConnectionId = ConnectionId, ConnectionType = ConnectionType };

        /// <summary>
        /// Built even when ReportId is Guid.Empty, unlike AssociatedConnection. Callers therefore
        /// get an association whose ReportId may be empty, rather than null.
        /// </summary>
        public ReportAssociation AssociatedReport => new ReportAssociation { ReportId = ReportId };
    }

    /// <summary>A ReportAll block of a tactic.</summary>
    [Serializable]
    public class ReportAllBlockEdit : OutPortBlockEditBase<ReportAllBlockEdit>, IReportAllBlock
    {
        public static readonly PropertyInfo<bool> IgnoreSchedulesProperty = RegisterProperty<bool>(c => c.IgnoreSchedules);

        public static readonly PropertyInfo<bool> IsSynchronousProperty = RegisterProperty<bool>(c => c.IsSynchronous);

        public static readonly PropertyInfo<int> RetriesProperty = RegisterProperty<int>(c => c.Retries);

        public static readonly PropertyInfo<int> TimeoutProperty = RegisterProperty<int>(c => c.Timeout);

        public static readonly PropertyInfo<TimeSpan> DelayBetweenProperty = RegisterProperty<TimeSpan>(c => c.DelayBetween);

        public static readonly PropertyInfo<TimeSpan> DelayAfterProperty = RegisterProperty<TimeSpan>(c => c.DelayAfter);

        public static readonly PropertyInfo<Guid> ReportIdProperty = RegisterProperty<Guid>(c => c.ReportId);

        public static readonly PropertyInfo<Guid> RoleIdProperty = RegisterProperty<Guid>(c => c.RoleId);

        public bool IgnoreSchedules => GetProperty(IgnoreSchedulesProperty);

        public bool IsSynchronous => GetProperty(IsSynchronousProperty);

        public int Retries => GetProperty(RetriesProperty);

        public int Timeout => GetProperty(TimeoutProperty);

        public TimeSpan DelayBetween => GetProperty(DelayBetweenProperty);

        public TimeSpan DelayAfter => GetProperty(DelayAfterProperty);

        public Guid ReportId => GetProperty(ReportIdProperty);

        public Guid RoleId => GetProperty(RoleIdProperty);

        /// <summary>
        /// As in ReportBlockEdit, this is always built, so a missing report shows up as Guid.Empty
        /// inside the association and never as null.
        /// </summary>
        public ReportAssociation AssociatedReport => new ReportAssociation { ReportId = ReportId };

        /// <summary>
        /// Null-guarded like NotifyAllBlockEdit's role: a Guid.Empty RoleId gives null, while the
        /// report association above is still built.
        /// </summary>
        public RoleAssociation AssociatedRole => RoleId == Guid.Empty ? null : new RoleAssociation { RoleId = RoleId };
    }

    /// <summary>An Ack block of a tactic.</summary>
    [Serializable]
    public class AckBlockEdit : OutPortBlockEditBase<AckBlockEdit>, IAckBlock
    {
        public static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(c => c.Comment);

        public string Comment => GetProperty(CommentProperty);
    }

    /// <summary>A Delay block of a tactic.</summary>
    [Serializable]
    public class DelayBlockEdit : OutPortBlockEditBase<DelayBlockEdit>, IDelayBlock
    {
        public static readonly PropertyInfo<TimeSpan> DurationProperty = RegisterProperty<TimeSpan>(c => c.Duration);

        public TimeSpan Duration => GetProperty(DurationProperty);
    }

    /// <summary>A SubTactic block of a tactic.</summary>
    [Serializable]
    public class SubTacticBlockEdit : OutPortBlockEditBase<SubTacticBlockEdit>, ISubTacticBlock
    {
        public static readonly PropertyInfo<Guid> SubTacticIdProperty = RegisterProperty<Guid>(c => c.SubTacticId);

        public Guid SubTacticId => GetProperty(SubTacticIdProperty);

        /// <summary>
        /// Always built, so a SubTactic block with no SubTacticId yields an association holding
        /// Guid.Empty.
        /// </summary>
        public SubTacticAssociation AssociatedTactic => new SubTacticAssociation { SubTacticId = SubTacticId };
    }

    /// <summary>A Loop block of a tactic.</summary>
    [Serializable]
    public class LoopBlockEdit : DecisionBlockEditBase<LoopBlockEdit>, ILoopBlock
    {
        /// <summary>
        /// LoopCount is stored as a plain int. The loop's two exits come from TrueOutPort and
        /// FalseOutPort on DecisionBlockEditBase.
        /// </summary>
        public static readonly PropertyInfo<int> LoopCountProperty = RegisterProperty<int>(c => c.LoopCount);

        public int LoopCount => GetProperty(LoopCountProperty);
    }

    /// <summary>An AckDecision block of a tactic.</summary>
    [Serializable]
    public class AckDecisionBlockEdit : DecisionBlockEditBase<AckDecisionBlockEdit>, IAckDecisionBlock
    {
    }

    /// <summary>An ActiveDecision block of a tactic.</summary>
    [Serializable]
    public class ActiveDecisionBlockEdit : DecisionBlockEditBase<ActiveDecisionBlockEdit>, IActiveDecisionBlock
    {
    }

    /// <summary>A LabelDecision block of a tactic.</summary>
    [Serializable]
    public class LabelDecisionBlockEdit : DecisionBlockEditBase<LabelDecisionBlockEdit>, ILabelDecisionBlock
    {
        public static readonly PropertyInfo<Guid> LabelIdProperty = RegisterProperty<Guid>(c => c.LabelId);

        public Guid LabelId => GetProperty(LabelIdProperty);

        /// <summary>
        /// Returns null for a Guid.Empty LabelId; otherwise each read creates a new
        /// LabelAssociation.
        /// </summary>
        public LabelAssociation AssociatedLabel => LabelId == Guid.Empty ? null : new LabelAssociation { LabelId = LabelId };
    }

    /// <summary>A SeverityDecision block of a tactic.</summary>
    [Serializable]
    public class SeverityDecisionBlockEdit : DecisionBlockEditBase<SeverityDecisionBlockEdit>, ISeverityDecisionBlock
    {
        public static readonly PropertyInfo<int> ThresholdProperty = RegisterProperty<int>(c => c.Threshold);

        /// <summary>
        /// Threshold is only stored here; how a severity is compared against it is not decided in
        /// this class.
        /// </summary>
        public int Threshold => GetProperty(ThresholdProperty);
    }

    /// <summary>A ScheduleDecision block of a tactic.</summary>
    [Serializable]
    public class ScheduleDecisionBlockEdit : DecisionBlockEditBase<ScheduleDecisionBlockEdit>, IScheduleDecisionBlock
    {
        public static readonly PropertyInfo<Guid> ScheduleIdProperty = RegisterProperty<Guid>(c => c.ScheduleId);

        public Guid ScheduleId => GetProperty(ScheduleIdProperty);

        /// <summary>
        /// Returns null for a Guid.Empty ScheduleId, so a ScheduleDecision block without a schedule
        /// has no association rather than one holding an empty id.
        /// </summary>
        public ScheduleAssociation AssociatedSchedule => ScheduleId == Guid.Empty ? null : new ScheduleAssociation { ScheduleId = ScheduleId };
    }

    /// <summary>A TimespanDecision block of a tactic.</summary>
    [Serializable]
    public class TimespanDecisionBlockEdit : DecisionBlockEditBase<TimespanDecisionBlockEdit>, ITimespanDecisionBlock
    {
        /// <summary>
        /// Origin and ElapsedTime are only stored here; no comparison against the current time is
        /// made in this class.
        /// </summary>
        public static readonly PropertyInfo<TimespanOrigin> OriginProperty = RegisterProperty<TimespanOrigin>(c => c.Origin);

        public static readonly PropertyInfo<TimeSpan> ElapsedTimeProperty = RegisterProperty<TimeSpan>(c => c.ElapsedTime);

        public TimespanOrigin Origin => GetProperty(OriginProperty);

        public TimeSpan ElapsedTime => GetProperty(ElapsedTimeProperty);
    }
}
