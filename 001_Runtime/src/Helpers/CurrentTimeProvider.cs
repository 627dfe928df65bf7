/*
 * Supplies the current local time through ICurrentTimeProvider via DateTime.Now.
 */
using System;


namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    internal class CurrentTimeProvider : ICurrentTimeProvider
    {
        public DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }
    }
}
