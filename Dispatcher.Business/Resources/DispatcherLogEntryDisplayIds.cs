namespace TELTATRA.Dispatcher.Business.Resources
{
    /// <summary>
    /// Ids the Dispatcher gives its log entries.
    /// </summary>
    public static class DispatcherLogEntryDisplayIds
    {
        /// <summary>
        /// Entries about the users' own configuration (policies and tactics).
        /// </summary>
        public static int UserDefinedEvent => 100;
    }
}
