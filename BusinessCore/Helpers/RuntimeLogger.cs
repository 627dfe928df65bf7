/*
 * Instance form of the static Logger for code that takes an ILogger: each member forwards to the
 * matching Logger overload, so the same level filter and console format apply.
 */
using System;
using System.Runtime.CompilerServices;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Interfaces;

namespace TELTATRA.BusinessCore.Helpers
{
    /// <summary>
    /// <see cref="ILogger"/> that writes through <see cref="Logger"/>.
    /// </summary>
    public class RuntimeLogger : ILogger
    {
        /// <summary>
        /// caller is forwarded explicitly; otherwise Logger.LogTrace would record LogTrace itself
        /// as the caller.
        /// </summary>
        public void LogTrace(int traceLoc = 0, [CallerMemberName] string caller = null) => Logger.LogTrace(traceLoc, caller);

        public void Log(string message) => Logger.Log(message);

        public void Log(string message, LogType type) => Logger.Log(message, type);

        public void Log(LogType type, string message) => Logger.Log(type, message);

        /// <summary>
        /// Forwards with no format args, so the message is printed verbatim.
        /// </summary>
        public void Log(LogType type, int traceLoc, string message) => Logger.Log(type, traceLoc, message);

        public void Log(LogType type, LogCategory category, string message) => Logger.Log(type, category, message);

        public void LogException(Exception ex, int traceLoc = 0, string message = null) => Logger.LogException(ex, traceLoc, message);

        public void LogException(Exception ex, ErrorCategory category, string message = null) => Logger.LogException(ex, category, message);
    }
}
