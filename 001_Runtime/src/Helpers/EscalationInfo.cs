/*
 * Carries the settings for notifying one connection: whether to wait for results, the retry count,
 * the wait timeout, the pause between retries and cancellation.
 */
using System;
using System.Threading;

namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    public class EscalationInfo
    {
        public BusinessCore.MessageData.ConnectionInfo ConnectionInfo { get; set; }
        public bool IsSynchronous { get; set; }
        public int NumRetries { get; set; }
        public TimeSpan TimeOut { get; set; }
        public TimeSpan DelayBetweenRetries { get; set; }
        public CancellationToken CancellationToken { get; set; }
    }
}
