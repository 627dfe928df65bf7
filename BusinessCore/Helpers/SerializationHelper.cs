using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.Helpers
{
    /// <summary>
    /// Texts of message data for logs.
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// The object as indented XML (DataContractSerializer).
        /// </summary>
        public static string ToXml<T>(T item)
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, item);
            }
            return text.ToString();
        }

        /// <summary>
        /// One line about an alarm event: id, alarm, condition, state and event time.
        /// </summary>
        public static string SerializeToHumanReadable(AlarmEvent alarmEvent) =>
            $"[{alarmEvent.UniqueAlarmId}] {alarmEvent.Alarm?.Name} / {alarmEvent.Condition?.Name} (severity {alarmEvent.Condition?.Severity}): " +
            $"active={alarmEvent.State?.IsActive}, acked={alarmEvent.State?.IsAcked}, suppressed={alarmEvent.State?.IsSuppressed}, time={alarmEvent.Vtq?.EventTime:O}";
    }

    /// <summary>
    /// Ids the modules pass as the trace location of their log entries.
    /// </summary>
    public static class ConfigurationKeys
    {
        /// <summary>
        /// Entries about the module's system.
        /// </summary>
        public const int System = 1;
    }
}
