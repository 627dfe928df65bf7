/*
 * Blocks the calling thread either for a time span that cancellation can cut short, or until an
 * AutoResetEvent is signalled or a timeout passes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    public class Sleeper : ISleeper
    {
        #region ISleeper Members

        public void Sleep(TimeSpan timeout, CancellationToken cancellationToken)
        {
            try
            {
                // Cancellation exceptions are swallowed below, so the caller cannot tell an early
                // end from a full delay.
                Task.Delay(timeout, cancellationToken).Wait(cancellationToken);
            }
            catch (TaskCanceledException)
            {
                //desired action is based on timeout duration, ignore TaskCanceledException
            }
            catch (OperationCanceledException)
            {
                //desired action is based on timeout duration, ignore OperationCanceledException
            }
        }

        public void Sleep(AutoResetEvent are, TimeSpan timeout)
        {
            // True only when the event was signalled before the timeout, which is logged as a
            // cancelled delay.
            if (are.WaitOne(timeout))
            {
                BusinessCore.Helpers.Logger.Log(BusinessCore.Enumerations.LogType.Trace, BusinessCore.Enumerations.LogCategory.EventMessage, "Delay cancelled.");
            }
        }

        #endregion
    }
}
