/*
 * Declares two timed waits, one taking a CancellationToken, the other an AutoResetEvent.
 */
namespace TELTATRA.Dispatcher.Runtime.Helpers {
    using System;
    using System.Threading;

    public interface ISleeper {
        void Sleep(TimeSpan timeout, CancellationToken cancellationToken);
        void Sleep(AutoResetEvent are, TimeSpan timeout);
    }
}
