/*
 * Data contracts for alarm events that modules exchange, plus a helper that deep-copies any data
 * contract by serializing it and reading it back. Each event carries an alarm identity, its state,
 * its changes and its labels. UniqueAlarmId and AlarmState compare by value, so they can serve as
 * dictionary keys. Both clone methods depend on DataContractCopy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace TELTATRA.BusinessCore.MessageData
{
    /// <summary>
    /// Identifies an alarm across modules: its source type, subsystem, link and lifetime id.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class UniqueAlarmId : IEquatable<UniqueAlarmId>
    {
        [DataMember] public string SourceType { get; set; }
        [DataMember] public string SubSystem { get; set; }
        [DataMember] public string LinkName { get; set; }
        [DataMember] public string AlarmLifetimeId { get; set; }

        /// <summary>
        /// Every part is compared as a string with ==, which is ordinal and case-sensitive, so
        /// "Link1" and "link1" are different alarms.
        /// </summary>
        public bool Equals(UniqueAlarmId other) =>
            other != null && SourceType == other.SourceType && SubSystem == other.SubSystem && LinkName == other.LinkName && AlarmLifetimeId == other.AlarmLifetimeId;

        public override bool Equals(object obj) => Equals(obj as UniqueAlarmId);

        /// <summary>
        /// Joins the parts with "|", as in "A|B|C|1", so equal ids give equal hashes. The setters
        /// are public, so an id must not be changed while it is a key in a hash set or dictionary.
        /// </summary>
        public override int GetHashCode() => (SourceType + "|" + SubSystem + "|" + LinkName + "|" + AlarmLifetimeId).GetHashCode();

        public override string ToString() => $"{SourceType}/{SubSystem}/{LinkName}/{AlarmLifetimeId}";
    }

    /// <summary>
    /// The state of an alarm.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class AlarmState : IEquatable<AlarmState>
    {
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public bool IsAcked { get; set; }
        [DataMember] public bool IsSuppressed { get; set; }

        public bool Equals(AlarmState other) => other != null && IsActive == other.IsActive && IsAcked == other.IsAcked && IsSuppressed == other.IsSuppressed;

        public override bool Equals(object obj) => Equals(obj as AlarmState);

        /// <summary>
        /// Each flag takes its own bit, so the eight combinations hash to 0 through 7. For example,
        /// active and acked but not suppressed gives 1 | 2 = 3.
        /// </summary>
        public override int GetHashCode() => (IsActive ? 1 : 0) | (IsAcked ? 2 : 0) | (IsSuppressed ? 4 : 0);
    }

    /// <summary>
    /// What changed with an alarm's last event.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class AlarmChanges
    {
        [DataMember] public DateTime LastStateChangeTime { get; set; }
        [DataMember] public bool ChangeActive { get; set; }
        [DataMember] public bool ChangeAcked { get; set; }
        [DataMember] public bool ChangeSuppressed { get; set; }
        [DataMember] public bool ChangeCondition { get; set; }
        [DataMember] public bool ChangeQuality { get; set; }
    }

    /// <summary>
    /// Value, time and quality of an alarm's event.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class Vtq
    {
        [DataMember] public DateTime EventTime { get; set; }
    }

    /// <summary>
    /// The alarm an event is about.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class AlarmInfo
    {
        [DataMember] public string Name { get; set; }
    }

    /// <summary>
    /// The alarm condition of an event.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class ConditionInfo
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public int Severity { get; set; }
    }

    /// <summary>
    /// A label an alarm carries.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class LabelInfo
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string BackgroundColor { get; set; }
        [DataMember] public string ForegroundColor { get; set; }
    }

    /// <summary>
    /// An event of an alarm, as a source module sends it.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class AlarmEvent : ICloneable
    {
        [DataMember] public UniqueAlarmId UniqueAlarmId { get; set; }
        [DataMember] public AlarmInfo Alarm { get; set; }
        [DataMember] public ConditionInfo Condition { get; set; }
        [DataMember] public AlarmState State { get; set; }
        [DataMember] public AlarmChanges Changes { get; set; }
        [DataMember] public Vtq Vtq { get; set; }
        [DataMember] public DateTime ActiveTime { get; set; }
        /// <summary>
        /// The initializer runs only for events built with new. DataContractSerializer does not run
        /// initializers, so a received event can carry a null list.
        /// </summary>
        [DataMember] public List<LabelInfo> Labels { get; set; } = new List<LabelInfo>();
        [DataMember] public string Actor { get; set; }
        [DataMember] public string Comment { get; set; }

        /// <summary>
        /// Null when the event has no UniqueAlarmId.
        /// </summary>
        public string AlarmLifetimeId => UniqueAlarmId?.AlarmLifetimeId;

        /// <summary>
        /// A deep copy.
        /// </summary>
        public object Clone() => DataContractCopy.Of(this);
    }

    /// <summary>
    /// Produces the copy by a full serialization round trip, so only members marked [DataMember]
    /// survive. Members without that attribute come back at their default.
    /// </summary>
    internal static class DataContractCopy
    {
        public static T Of<T>(T item)
        {
            // The serializer is built for the static type T of the argument.
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, item);
                // Rewinds the stream after writing; without this, ReadObject would start at the
                // end of the data.
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }
    }
}
