using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TELTATRA.BusinessCore.MessageData
{
    /// <summary>
    /// Where a notification comes from: strategy, tactic, block path and whether schedules are ignored.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class StrategyInfo
    {
        [DataMember] public string StrategyName { get; set; }
        [DataMember] public string TacticName { get; set; }
        [DataMember] public string BlockIdentifier { get; set; }
        [DataMember] public bool IsScheduleIgnored { get; set; }
    }

    /// <summary>
    /// An alarm event on its way to a connection; each one has a fresh id.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class NotificationEvent : ICloneable
    {
        public NotificationEvent(AlarmEvent alarmEvent, StrategyInfo strategyInfo)
        {
            Id = Guid.NewGuid();
            AlarmEvent = alarmEvent;
            StrategyInfo = strategyInfo;
        }

        [DataMember] public Guid Id { get; set; }
        [DataMember] public AlarmEvent AlarmEvent { get; set; }
        [DataMember] public StrategyInfo StrategyInfo { get; set; }

        /// <summary>
        /// A deep copy.
        /// </summary>
        public object Clone() => DataContractCopy.Of(this);

        /// <summary>
        /// The event as XML.
        /// </summary>
        public string Serialize() => Helpers.SerializationHelper.ToXml(this);
    }

    /// <summary>
    /// How a notification ended. The runtime reads a failed notification as Failed in one place and FailedTryAgain in another:
    /// both names hold one value.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public enum NotificationOutcome
    {
        [EnumMember] Succeeded,
        [EnumMember] Failed,
        [EnumMember] OtherFailed,
        FailedTryAgain = Failed
    }

    /// <summary>
    /// A notifier's answer about a notification or report push.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class NotificationResult : GenericResult
    {
        [DataMember] public NotificationOutcome Outcome { get; set; }
        [DataMember] public string Details { get; set; }
    }

    /// <summary>
    /// A connection of a notifier module.
    /// </summary>
    public class ConnectionInfo
    {
        public ConnectionInfo()
        {
        }

        public ConnectionInfo(Guid connectionId, string connectionType, string connectionName = null, string connectionString = null)
        {
            ConnectionId = connectionId;
            ConnectionType = connectionType;
            ConnectionName = connectionName;
            ConnectionString = connectionString;
        }

        public Guid ConnectionId { get; set; }
        public string ConnectionType { get; set; }
        public string ConnectionName { get; set; }
        public string ConnectionString { get; set; }

        public override bool Equals(object obj) => obj is ConnectionInfo other && other.ConnectionId == ConnectionId && other.ConnectionType == ConnectionType;

        public override int GetHashCode() => ConnectionId.GetHashCode();
    }

    /// <summary>
    /// A request to acknowledge an alarm.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class AckRequestData
    {
        [DataMember] public UniqueAlarmId AlarmId { get; set; }
        [DataMember] public string Actor { get; set; }
        [DataMember] public string Comment { get; set; }
    }

    /// <summary>
    /// A request to shelve or unshelve an alarm.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class ShelveRequestData
    {
    }

    /// <summary>
    /// A request to shelve or unshelve a group of alarms.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData")]
    public class ShelveGroupRequestData
    {
    }
}

namespace TELTATRA.BusinessCore.MessageData.Reporting
{
    /// <summary>A report to deliver.</summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData.Reporting")]
    public class Report
    {
    }

    /// <summary>A value in a report.</summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData.Reporting")]
    public class DataItem
    {
    }

    /// <summary>An alarm in a report.</summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData.Reporting")]
    public class AlarmItem
    {
    }

    /// <summary>Names an item a report asks a source for.</summary>
    [DataContract(Namespace = "TELTATRA.BusinessCore.MessageData.Reporting")]
    public class ReportItemKey
    {
    }
}
