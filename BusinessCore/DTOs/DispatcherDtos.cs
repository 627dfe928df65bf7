/*
 * Data contracts for the Dispatcher's policies, tactics and their blocks, basic tactics, schedules
 * and connections, each a DtoBase with serialized members. DtoMapper pairs a business type with
 * the DTO named after it, so "TacticEdit" or "LightTacticView" maps to TacticDto, and copies
 * values by member name, so each member name must match its business property. Lists and nested
 * DTOs load into business lists and objects through DtoMapper.Convert, and string members load
 * into enum properties by name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TELTATRA.BusinessCore.DTOs
{
    /// <summary>A notification policy (strategy) of the Dispatcher.</summary>
    [DataContract(Namespace = Namespace)]
    public class NotificationPolicyDto : DtoBase
    {
        [DataMember] public bool ActiveAck { get; set; }
        [DataMember] public bool ActiveUnack { get; set; }
        [DataMember] public bool AutoAckOnInactivation { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public bool InactiveAck { get; set; }
        [DataMember] public bool InactiveUnack { get; set; }
        [DataMember] public bool IsSimplified { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool NotifySuppressedEvents { get; set; }
        [DataMember] public bool NotifyVoiceForAckedEvents { get; set; }
        [DataMember] public bool NotifyVoiceForInactiveEvents { get; set; }
        /// <summary>
        /// On load, Convert fills a business list that implements IDtoList, or else builds a List
        /// item by item; on save each business item becomes a StrategyPolicyDto through ToDto. A
        /// null list stays null.
        /// </summary>
        [DataMember] public List<StrategyPolicyDto> PolicyCollection { get; set; }
        /// <summary>Restart or Renotify.</summary>
        [DataMember] public string StateChangeBehavior { get; set; }
        /// <summary>
        /// When the business value is null, Convert stores Guid.Empty, the value type's default.
        /// </summary>
        [DataMember] public Guid TacticId { get; set; }
    }

    /// <summary>A row of a notification policy: on a condition, an action.</summary>
    [DataContract(Namespace = Namespace)]
    public class StrategyPolicyDto : DtoBase
    {
        /// <summary>
        /// An enum business property loads from this by Enum.Parse, which needs the exact name and
        /// throws on an unknown one, and is stored back as its name.
        /// </summary>
        [DataMember] public string Action { get; set; }
        [DataMember] public string Condition { get; set; }
        /// <summary>
        /// Convert cannot change another type into TimeSpan, so the business property must be a
        /// TimeSpan itself, which passes through unchanged.
        /// </summary>
        [DataMember] public TimeSpan SubCondition { get; set; }
        /// <summary>
        /// A single nested DTO, loaded through Load when the business property's type implements
        /// IDtoObject.
        /// </summary>
        [DataMember] public StrategyPolicyToTacticDto TacticAssociation { get; set; }
    }

    /// <summary>The tactic a policy row runs.</summary>
    [DataContract(Namespace = Namespace)]
    public class StrategyPolicyToTacticDto : DtoBase
    {
        [DataMember] public Guid TacticId { get; set; }
        [DataMember] public string TacticName { get; set; }
    }

    /// <summary>A flowchart tactic; its blocks are stored beside it, each with its tactic's id.</summary>
    [DataContract(Namespace = Namespace)]
    public class TacticDto : DtoBase
    {
        [DataMember] public string Description { get; set; }
        /// <summary>
        /// Only the links are held here; each block is a DTO of its own, tied to the tactic by its
        /// TacticId.
        /// </summary>
        [DataMember] public List<BlockToBlockDto> Links { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>A link from a block's port to the next block.</summary>
    [DataContract(Namespace = Namespace)]
    public class BlockToBlockDto : DtoBase
    {
        [DataMember] public string FromCategory { get; set; }
        [DataMember] public Guid FromId { get; set; }
        [DataMember] public string FromPort { get; set; }
        [DataMember] public string ToCategory { get; set; }
        [DataMember] public Guid ToId { get; set; }
    }

    /// <summary>A block of a tactic.</summary>
    [DataContract(Namespace = Namespace)]
    public abstract class BlockDto : DtoBase
    {
        /// <summary>
        /// BlockDto is abstract, so ToDto cannot create it; a business object maps to one of the
        /// concrete blocks below.
        /// </summary>
        [DataMember] public Guid TacticId { get; set; }
    }

    /// <summary>A block with one way out.</summary>
    [DataContract(Namespace = Namespace)]
    public abstract class OutPortBlockDto : BlockDto
    {
        [DataMember] public string OutPort { get; set; }
    }

    /// <summary>A block with a true and a false way out.</summary>
    [DataContract(Namespace = Namespace)]
    public abstract class DecisionBlockDto : BlockDto
    {
        [DataMember] public string FalseOutPort { get; set; }
        [DataMember] public string TrueOutPort { get; set; }
    }

    /// <summary>
    /// A class with no members still counts: DtoTypeOf finds it by name, so a StartBlockEdit maps
    /// here and keeps its TacticId and OutPort.
    /// </summary>
    [DataContract(Namespace = Namespace)]
    public class StartBlockDto : OutPortBlockDto
    {
    }

    /// <summary>
    /// Carries no port, unlike the OutPortBlockDto and DecisionBlockDto kinds.
    /// </summary>
    [DataContract(Namespace = Namespace)]
    public class EndBlockDto : BlockDto
    {
    }

    /// <summary>
    /// Like EndBlockDto, it carries only the tactic id.
    /// </summary>
    [DataContract(Namespace = Namespace)]
    public class CommentBlockDto : BlockDto
    {
    }

    [DataContract(Namespace = Namespace)]
    public class NotificationBlockDto : OutPortBlockDto
    {
        [DataMember] public Guid ConnectionId { get; set; }
        [DataMember] public string ConnectionType { get; set; }
        /// <summary>
        /// DelayBetween and Timeout are TimeSpans, so their business properties must be TimeSpan
        /// too.
        /// </summary>
        [DataMember] public TimeSpan DelayBetween { get; set; }
        [DataMember] public bool IgnoreSchedules { get; set; }
        [DataMember] public bool IsSynchronous { get; set; }
        [DataMember] public int Retries { get; set; }
        [DataMember] public TimeSpan Timeout { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class NotifyAllBlockDto : OutPortBlockDto
    {
        /// <summary>
        /// Holds a RoleId where NotificationBlockDto holds a connection, and adds DelayAfter.
        /// </summary>
        [DataMember] public TimeSpan DelayAfter { get; set; }
        [DataMember] public TimeSpan DelayBetween { get; set; }
        [DataMember] public bool IgnoreSchedules { get; set; }
        [DataMember] public bool IsSynchronous { get; set; }
        [DataMember] public int Retries { get; set; }
        [DataMember] public Guid RoleId { get; set; }
        [DataMember] public TimeSpan Timeout { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class ReportBlockDto : OutPortBlockDto
    {
        [DataMember] public Guid ConnectionId { get; set; }
        [DataMember] public string ConnectionType { get; set; }
        [DataMember] public TimeSpan DelayBetween { get; set; }
        [DataMember] public bool IgnoreSchedules { get; set; }
        [DataMember] public bool IsSynchronous { get; set; }
        [DataMember] public Guid ReportId { get; set; }
        [DataMember] public int Retries { get; set; }
        /// <summary>
        /// Timeout is an int here, whereas the notification blocks hold a TimeSpan; a numeric
        /// business property loads from it through ChangeType with the invariant culture.
        /// </summary>
        [DataMember] public int Timeout { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class ReportAllBlockDto : OutPortBlockDto
    {
        [DataMember] public TimeSpan DelayAfter { get; set; }
        [DataMember] public TimeSpan DelayBetween { get; set; }
        [DataMember] public bool IgnoreSchedules { get; set; }
        [DataMember] public bool IsSynchronous { get; set; }
        [DataMember] public Guid ReportId { get; set; }
        [DataMember] public int Retries { get; set; }
        [DataMember] public Guid RoleId { get; set; }
        /// <summary>
        /// Timeout is an int here too, as in ReportBlockDto.
        /// </summary>
        [DataMember] public int Timeout { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class AckBlockDto : OutPortBlockDto
    {
        [DataMember] public string Comment { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class DelayBlockDto : OutPortBlockDto
    {
        [DataMember] public TimeSpan Duration { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class SubTacticBlockDto : OutPortBlockDto
    {
        [DataMember] public Guid SubTacticId { get; set; }
    }

    /// <summary>
    /// Adds nothing to its base: the true and false ports are all it stores.
    /// </summary>
    [DataContract(Namespace = Namespace)]
    public class AckDecisionBlockDto : DecisionBlockDto
    {
    }

    [DataContract(Namespace = Namespace)]
    public class ActiveDecisionBlockDto : DecisionBlockDto
    {
    }

    [DataContract(Namespace = Namespace)]
    public class LabelDecisionBlockDto : DecisionBlockDto
    {
        [DataMember] public Guid LabelId { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class SeverityDecisionBlockDto : DecisionBlockDto
    {
        /// <summary>
        /// Threshold is a whole number; a business enum property could also load from it through
        /// Enum.ToObject.
        /// </summary>
        [DataMember] public int Threshold { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class ScheduleDecisionBlockDto : DecisionBlockDto
    {
        [DataMember] public Guid ScheduleId { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class TimespanDecisionBlockDto : DecisionBlockDto
    {
        [DataMember] public TimeSpan ElapsedTime { get; set; }
        /// <summary>EventActiveTime, EventStateChangeTime, TacticStartTime or CurrentTime.</summary>
        [DataMember] public string Origin { get; set; }
    }

    [DataContract(Namespace = Namespace)]
    public class LoopBlockDto : DecisionBlockDto
    {
        [DataMember] public int LoopCount { get; set; }
    }

    /// <summary>A basic tactic: an ordered callout list.</summary>
    [DataContract(Namespace = Namespace)]
    public class BasicTacticDto : DtoBase
    {
        /// <summary>
        /// Loaded like the other lists; Convert keeps list position, which is separate from each
        /// entry's Order.
        /// </summary>
        [DataMember] public List<CalloutEntryDto> CalloutEntryCollection { get; set; }
        [DataMember] public TimeSpan InitialDelay { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public TimeSpan RepeatDelay { get; set; }
        [DataMember] public int Repeats { get; set; }
    }

    /// <summary>A connection called by a basic tactic.</summary>
    [DataContract(Namespace = Namespace)]
    public class CalloutEntryDto : DtoBase
    {
        [DataMember] public Guid ConnectionId { get; set; }
        [DataMember] public string ConnectionType { get; set; }
        [DataMember] public TimeSpan DelayAfter { get; set; }
        [DataMember] public TimeSpan DelayBetween { get; set; }
        /// <summary>
        /// Order is kept as stored; nothing here sorts entries by it.
        /// </summary>
        [DataMember] public int Order { get; set; }
        [DataMember] public int Retries { get; set; }
    }

    /// <summary>An appointment of a schedule.</summary>
    [DataContract(Namespace = Namespace)]
    public class AppointmentDto : DtoBase
    {
        /// <summary>
        /// A DateTime business property passes through unchanged; a string one is parsed with the
        /// invariant culture when saved.
        /// </summary>
        [DataMember] public DateTime End { get; set; }
        [DataMember] public bool IsAllDayEvent { get; set; }
        [DataMember] public List<RecurrenceDto> RecurrenceCollection { get; set; }
        [DataMember] public DateTime Start { get; set; }
    }

    /// <summary>How an appointment recurs.</summary>
    [DataContract(Namespace = Namespace)]
    public class RecurrenceDto : DtoBase
    {
        /// <summary>
        /// A null stays null, since Convert gives a nullable type its default, which is null, and a
        /// present int passes through as is.
        /// </summary>
        [DataMember] public int? DayOfMonth { get; set; }
        [DataMember] public int? DayOrdinal { get; set; }
        /// <summary>Days as in RecurrenceDays, e.g. "Monday, Friday" or "AllDays".</summary>
        [DataMember] public string DaysOfWeekMask { get; set; }
        /// <summary>
        /// Each exception may hold an appointment of its own, so Convert and Load recurse through
        /// appointments, recurrences and exceptions until a member is null.
        /// </summary>
        [DataMember] public List<RecurrenceExceptionDto> ExceptionCollection { get; set; }
        /// <summary>
        /// A business string is parsed by name on save; a DayOfWeek passes through unchanged.
        /// </summary>
        [DataMember] public DayOfWeek FirstDayOfWeek { get; set; }
        /// <summary>Daily, Weekly, Monthly or Yearly.</summary>
        [DataMember] public string Frequency { get; set; }
        [DataMember] public int Interval { get; set; }
        [DataMember] public int? MaxOccurrences { get; set; }
        [DataMember] public int MonthOfYear { get; set; }
        /// <summary>
        /// Null stays null, as for the nullable ints.
        /// </summary>
        [DataMember] public DateTime? RecursUntil { get; set; }
    }

    /// <summary>An occurrence of a recurrence that is left out, or replaced by another appointment.</summary>
    [DataContract(Namespace = Namespace)]
    public class RecurrenceExceptionDto : DtoBase
    {
        [DataMember] public AppointmentDto AssociatedAppointment { get; set; }
        [DataMember] public DateTime ExceptionDate { get; set; }
    }

    /// <summary>A connection of any notifier module.</summary>
    [DataContract(Namespace = Namespace)]
    public class GeneralConnectionDto : DtoBase
    {
        [DataMember] public string ConnectionString { get; set; }
        [DataMember] public Guid ContactId { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// Converted item by item into a new list; a Guid[] business property gets an array of the
        /// same items.
        /// </summary>
        [DataMember] public List<Guid> Roles { get; set; }
        [DataMember] public Guid Schedule { get; set; }
        /// <summary>Email, SMS, Voice, Mobile, …</summary>
        [DataMember] public string Type { get; set; }
    }

    /// <summary>A contact, who has connections.</summary>
    [DataContract(Namespace = Namespace)]
    public class ContactDto : DtoBase
    {
        /// <summary>
        /// Holds only the name; a contact's connections are GeneralConnectionDto items that name it
        /// by ContactId.
        /// </summary>
        [DataMember] public string Name { get; set; }
    }
}
