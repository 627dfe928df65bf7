/*
 * Logging calls that a class can receive as a dependency instead of calling the static Logger;
 * RuntimeLogger implements each one by forwarding.
 */
using System;
using System.Runtime.CompilerServices;
using TELTATRA.BusinessCore.Enumerations;

namespace TELTATRA.BusinessCore.Interfaces
{
    /// <summary>
    /// The module's log, as an object that a class can be given.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// When a call is made through ILogger and caller is omitted, the calling member's name is
        /// filled in.
        /// </summary>
        void LogTrace(int traceLoc = 0, [CallerMemberName] string caller = null);

        void Log(string message);

        void Log(string message, LogType type);

        void Log(LogType type, string message);

        void Log(LogType type, int traceLoc, string message);

        void Log(LogType type, LogCategory category, string message);

        void LogException(Exception ex, int traceLoc = 0, string message = null);

        void LogException(Exception ex, ErrorCategory category, string message = null);
    }
}
