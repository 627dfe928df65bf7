/*
 * Keeps the Dispatcher's event log as a text file holding one DataContract-serialized
 * EventLogEntry per line. Each logging method builds a kind, a severity and a message, then Write
 * appends one line. The Mark methods and PurgeLogDb go through Rewrite, which reads every line,
 * changes the list and writes the whole file back. One static lock, Sync, guards every file access
 * for all instances, and ReadLog takes it again, re-entrantly, when Rewrite calls it. Write and
 * PurgeLogDb catch failures, log them and report them by return value, while ReadLog, Rewrite and
 * the Mark methods let exceptions through.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.Dispatcher.Log
{
    /// <summary>
    /// Category of a central log entry.
    /// </summary>
    public enum CentralLogCategory
    {
        /// <summary>
        /// Each name is written verbatim as an entry's Severity by the LogTacticEvent overload that
        /// takes a category, so renaming a member changes the text stored in the log.
        /// </summary>
        InfoMsg,
        WarningMsg,
        ErrorMsg
    }

    /// <summary>
    /// An entry of the Dispatcher's event log.
    /// </summary>
    [DataContract(Namespace = "TELTATRA.Dispatcher.Log")]
    public class EventLogEntry
    {
        /// <summary>
        /// Format and Parse share this contract, so lines already in the file depend on these
        /// member names and the contract namespace staying the same.
        /// </summary>
        [DataMember(Order = 0)] public DateTime Time { get; set; }
        /// <summary>Strategy, Policy, Tactic, Notification, Ack or Status.</summary>
        [DataMember(Order = 1)] public string Kind { get; set; }
        [DataMember(Order = 2)] public string AlarmId { get; set; }
        [DataMember(Order = 3)] public string Severity { get; set; }
        [DataMember(Order = 4)] public string Text { get; set; }
        /// <summary>
        /// Write never sets this, so every new entry starts false; only the Mark methods turn it
        /// true.
        /// </summary>
        [DataMember(Order = 5)] public bool Archivable { get; set; }

        /// <summary>
        /// Used for display only; the file holds the XML produced by Format.
        /// </summary>
        public override string ToString() => $"{Time:yyyy-MM-dd HH:mm:ss} {Kind,-12} {Severity,-11} {AlarmId} {Text}";
    }

    /// <summary>
    /// The Dispatcher's event log: what strategies, tactics, notifications and acknowledgements did.
    /// </summary>
    public interface IDispatcherLogger
    {
        bool LogStrategyStart(UniqueAlarmId alarmId, string policyName, string alarmName, string conditionName, List<LabelInfo> labels);

        void LogStrategyPolicyEvent(UniqueAlarmId alarmId, string trigger, string action);

        void LogTacticEvent(UniqueAlarmId alarmId, string tacticName, string message, LogType type = LogType.Normal);

        void LogTacticEvent(UniqueAlarmId alarmId, string tacticName, string message, CentralLogCategory category);

        void LogNotification(string status, UniqueAlarmId alarmId, string notificationEventId, string blockIdentifier, string connectionType,
            Guid connectionId, string destination, string tacticName);

        void LogNotificationError(string status, UniqueAlarmId alarmId, string notificationEventId, string blockIdentifier, string connectionType,
            Guid connectionId, string destination, string errorMessage, string tacticName);

        void LogAckEvent(LogType type, UniqueAlarmId alarmId, string actor, string error, string comment);

        void LogAlarmStatus(UniqueAlarmId alarmId, bool active, bool acked, bool suppressed);

        void MarkStrategyArchivable(UniqueAlarmId alarmId);

        void MarkAllStrategiesArchivable();
    }

    /// <summary>
    /// Writes the event log to its file (appSetting <c>EventLogFile</c>, relative to the program's folder): one XML entry a line.
    /// </summary>
    public class DispatcherLogger : IDispatcherLogger
    {
        /// <summary>
        /// Static, so all instances and the static methods serialize their file access in this
        /// process.
        /// </summary>
        private static readonly object Sync = new object();
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(EventLogEntry));

        /// <summary>
        /// Read again on each access. A missing setting falls back to the default name, and a
        /// rooted setting replaces the base folder, because Path.Combine drops earlier parts when a
        /// later one is rooted.
        /// </summary>
        public static string FilePath =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["EventLogFile"] ?? "DispatcherEventLog.log");

        /// <summary>
        /// A null label list is treated as empty: labels A and B give "labels [A, B]", and none
        /// gives "labels []". This is the only logging method that returns Write's success.
        /// </summary>
        public bool LogStrategyStart(UniqueAlarmId alarmId, string policyName, string alarmName, string conditionName, List<LabelInfo> labels) =>
            Write("Strategy", alarmId, LogType.Information.ToString(),
                $"Policy '{policyName}' started for alarm '{alarmName}', condition '{conditionName}', labels [{string.Join(", ", (labels ?? new List<LabelInfo>()).Select(l => l.Name))}]");

        public void LogStrategyPolicyEvent(UniqueAlarmId alarmId, string trigger, string action) =>
            Write("Policy", alarmId, LogType.Information.ToString(), $"{trigger}: {action}");

        public void LogTacticEvent(UniqueAlarmId alarmId, string tacticName, string message, LogType type = LogType.Normal) =>
            Write("Tactic", alarmId, type.ToString(), $"[{tacticName}] {message}");

        public void LogTacticEvent(UniqueAlarmId alarmId, string tacticName, string message, CentralLogCategory category) =>
            Write("Tactic", alarmId, category.ToString(), $"[{tacticName}] {message}");

        public void LogNotification(string status, UniqueAlarmId alarmId, string notificationEventId, string blockIdentifier, string connectionType,
            Guid connectionId, string destination, string tacticName) =>
            Write("Notification", alarmId, status,
                $"[{tacticName}] {blockIdentifier}: {connectionType} connection {connectionId} {destination}, notification {notificationEventId}");

        public void LogNotificationError(string status, UniqueAlarmId alarmId, string notificationEventId, string blockIdentifier, string connectionType,
            Guid connectionId, string destination, string errorMessage, string tacticName) =>
            Write("Notification", alarmId, status,
                $"[{tacticName}] {blockIdentifier}: {connectionType} connection {connectionId} {destination}, notification {notificationEventId}: {errorMessage}");

        /// <summary>
        /// With actor "op", no error and comment "checked" the text is "op (checked)"; with error
        /// "timeout" it becomes "op: timeout (checked)".
        /// </summary>
        public void LogAckEvent(LogType type, UniqueAlarmId alarmId, string actor, string error, string comment) =>
            Write("Ack", alarmId, type.ToString(), $"{actor}{(string.IsNullOrEmpty(error) ? string.Empty : ": " + error)}{(string.IsNullOrEmpty(comment) ? string.Empty : " (" + comment + ")")}");

        public void LogAlarmStatus(UniqueAlarmId alarmId, bool active, bool acked, bool suppressed) =>
            Write("Status", alarmId, LogType.Information.ToString(), $"Active={active}, Acked={acked}, Suppressed={suppressed}");

        /// <summary>
        /// Matches on the alarm id's string form; a null alarmId matches the entries that were
        /// written without an alarm id.
        /// </summary>
        public void MarkStrategyArchivable(UniqueAlarmId alarmId) => Rewrite(entries =>
        {
            foreach (var entry in entries.Where(e => e.AlarmId == alarmId?.ToString()))
                entry.Archivable = true;
        });

        public void MarkAllStrategiesArchivable() => Rewrite(entries =>
        {
            foreach (var entry in entries)
                entry.Archivable = true;
        });

        /// <summary>
        /// Removes the entries older than <paramref name="maxAgeDays"/> days; 0 when that succeeded.
        /// </summary>
        public static int PurgeLogDb(int maxAgeDays)
        {
            try
            {
                // With maxAgeDays 30, every entry stamped more than 30 days before now is removed;
                // with 0, every entry older than this moment goes.
                var limit = DateTime.Now.AddDays(-maxAgeDays);
                Rewrite(entries => entries.RemoveAll(e => e.Time < limit));
                return 0;
            }
            catch (Exception ex)
            {
                ex.LogException();
                return 1;
            }
        }

        /// <summary>
        /// The entries of the event log.
        /// </summary>
        public static List<EventLogEntry> ReadLog()
        {
            lock (Sync)
            {
                // A missing file reads as an empty log, so Rewrite then creates an empty file.
                if (!File.Exists(FilePath))
                    return new List<EventLogEntry>();
                // Blank lines are skipped, but any other line that does not parse throws and fails
                // the whole read, including a Rewrite built on it.
                return File.ReadAllLines(FilePath).Where(l => l.Length > 0).Select(Parse).ToList();
            }
        }

        private static bool Write(string kind, UniqueAlarmId alarmId, string severity, string text)
        {
            try
            {
                // The time is taken before the lock, so concurrent writers can append lines
                // slightly out of timestamp order.
                var entry = new EventLogEntry { Time = DateTime.Now, Kind = kind, AlarmId = alarmId?.ToString(), Severity = severity, Text = text };
                lock (Sync)
                {
                    File.AppendAllText(FilePath, Format(entry) + Environment.NewLine);
                }
                return true;
            }
            catch (Exception ex)
            {
                ex.LogException();
                return false;
            }
        }

        /// <summary>
        /// Reading, changing and writing back under one lock keeps a Write from appending between
        /// the read and the write, which the rewrite would otherwise overwrite.
        /// </summary>
        private static void Rewrite(Action<List<EventLogEntry>> change)
        {
            lock (Sync)
            {
                var entries = ReadLog();
                change(entries);
                File.WriteAllLines(FilePath, entries.Select(Format));
            }
        }

        private static string Format(EventLogEntry entry)
        {
            var text = new StringBuilder();
            // Omitting the XML declaration leaves each entry a bare element that can be appended
            // as a line and parsed on its own.
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, NewLineHandling = NewLineHandling.Entitize }))
            {
                // Disposing the writer flushes it into the StringBuilder, which is why ToString
                // comes after the using block.
                Serializer.WriteObject(writer, entry);
            }
            return text.ToString();
        }

        private static EventLogEntry Parse(string line)
        {
            using (var reader = XmlReader.Create(new StringReader(line)))
            {
                return (EventLogEntry)Serializer.ReadObject(reader);
            }
        }
    }
}
