/*
 * Level folds the many LogType spellings into six levels from 0 (trace) to 5 (fatal); each call
 * drops entries below MinimumLevel and writes the rest to the console under a lock. Every overload
 * funnels into the params overload. For example a LogLevel of "warn" parses to Warn, level 3,
 * hiding Information and Debug; a missing or unparseable setting falls back to Information, level
 * 2.
 */
using System;
using System.Configuration;
using System.Runtime.CompilerServices;
using TELTATRA.BusinessCore.Enumerations;

namespace TELTATRA.BusinessCore.Helpers
{
    /// <summary>
    /// Writes the module's log to the console: one line an entry, from the level of the appSetting <c>LogLevel</c> (default Information) up.
    /// </summary>
    public static class Logger
    {
        private static readonly object Sync = new object();
        /// <summary>
        /// Indexed by Level's result, so the six names line up with levels 0 to 5.
        /// </summary>
        private static readonly string[] LevelNames = { "TRACE", "DEBUG", "INFO", "WARN", "ERROR", "FATAL" };
        /// <summary>
        /// Read once when the class is first used; a changed setting takes effect only after the
        /// process restarts.
        /// </summary>
        private static readonly int MinimumLevel = Level(Enum.TryParse(ConfigurationManager.AppSettings["LogLevel"], true, out LogType level) ? level : LogType.Information);

        /// <summary>
        /// Message-only entries are Debug, level 1, so the default setting hides them.
        /// </summary>
        public static void Log(string message) => Log(LogType.Debug, 0, message);

        public static void Log(string message, LogType type) => Log(type, 0, message);

        public static void Log(LogType type, string msg) => Log(type, 0, msg);

        /// <summary>
        /// The category's number becomes the trace location: General (0) prints none, EventMessage
        /// prints 1.
        /// </summary>
        public static void Log(LogType type, LogCategory category, string message) => Log(type, (int)category, message);

        public static void Log(LogType type, int traceLoc, string message, params object[] args)
        {
            var level = Level(type);
            if (level < MinimumLevel)
                return;
            // Without args the message is used as is, so braces in it need no escaping.
            var text = args == null || args.Length == 0 ? message : string.Format(message, args);
            lock (Sync)
            {
                Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {LevelNames[level],-5} {(traceLoc != 0 ? traceLoc + " " : string.Empty)}{text}");
            }
        }

        public static void LogException(this Exception ex, int traceLoc = 0, string innerMsg = null) =>
            Log(LogType.Error, traceLoc, string.IsNullOrEmpty(innerMsg) ? ex.ToString() : innerMsg + ": " + ex);

        public static void LogException(Exception ex, ErrorCategory category, string innerMsg = null) => LogException(ex, (int)category, innerMsg);

        public static void LogTrace(int traceLoc = 0, [CallerMemberName] string caller = null) => Log(LogType.Trace, traceLoc, caller);

        private static int Level(LogType type)
        {
            switch (type)
            {
                case LogType.Trace:
                case LogType.Verbose:
                case LogType.MethodEntry:
                case LogType.Perf:
                    return 0;
                case LogType.Debug:
                case LogType.eDebug:
                    return 1;
                case LogType.Warning:
                case LogType.Warn:
                case LogType.WRN:
                case LogType.eWarning:
                    return 3;
                case LogType.Error:
                case LogType.ERR:
                case LogType.ERROR:
                case LogType.eError:
                case LogType.ErrorMsg:
                case LogType.ErrorCode:
                    return 4;
                case LogType.Critical:
                case LogType.Fatal:
                    return 5;
                // Information, Info, INF, eInfo, Normal, Success and DISPATCHER all land here, at
                // level 2.
                default:
                    return 2;
            }
        }
    }
}
