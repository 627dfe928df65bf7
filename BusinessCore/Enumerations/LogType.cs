namespace TELTATRA.BusinessCore.Enumerations
{
    /// <summary>
    /// Kind of a log entry. The modules spell the same levels in several ways; every spelling is kept.
    /// </summary>
    public enum LogType
    {
        Trace,
        Verbose,
        MethodEntry,
        Perf,
        Debug,
        eDebug,
        Information,
        Info,
        INF,
        eInfo,
        Normal,
        Success,
        DISPATCHER,
        Warning,
        Warn,
        WRN,
        eWarning,
        Error,
        ERR,
        ERROR,
        eError,
        ErrorMsg,
        ErrorCode,
        Critical,
        Fatal
    }

    /// <summary>
    /// Category of a log entry.
    /// </summary>
    public enum LogCategory
    {
        General,
        EventMessage
    }

    /// <summary>
    /// Category of a logged error.
    /// </summary>
    public enum ErrorCategory
    {
        General,
        ApplicationError
    }
}
