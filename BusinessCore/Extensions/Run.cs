using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.Extensions
{
    /// <summary>
    /// Runs work in the background, safely or synchronously.
    /// </summary>
    public static class Run
    {
        /// <summary>
        /// At most one pending wait per key. Its entry is removed only by the call that added it.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, CancellationTokenSource> Delayed = new ConcurrentDictionary<Guid, CancellationTokenSource>();

        /// <summary>
        /// How long <see cref="BackgroundAfterDelay"/> waits for further calls with the same key.
        /// </summary>
        public static TimeSpan Delay { get; set; } = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Starts <paramref name="action"/> on the thread pool; an exception is logged.
        /// </summary>
        public static void Background(Action action) => Background(() =>
        {
            action();
            return Task.CompletedTask;
        });

        /// <summary>
        /// Runs <paramref name="action"/> once <see cref="Delay"/> has passed without another call for the same <paramref name="key"/>.
        /// </summary>
        public static async Task BackgroundAfterDelay(Func<Task> action, Guid key)
        {
            var cancellation = new CancellationTokenSource();
            // A newer call cancels the pending wait and takes its place. With Delay 2 s, calls at
            // 0 s and 1.5 s give one run at 3.5 s.
            Delayed.AddOrUpdate(key, cancellation, (k, previous) =>
            {
                previous.Cancel();
                return cancellation;
            });
            try
            {
                await Task.Delay(Delay, cancellation.Token);
            }
            catch (TaskCanceledException)
            {
                // A superseded call ends quietly. Its task completes normally and its action never
                // runs.
                return;
            }
            ((ICollection<KeyValuePair<Guid, CancellationTokenSource>>)Delayed).Remove(new KeyValuePair<Guid, CancellationTokenSource>(key, cancellation)); // only this call's own
            // Started, not awaited: the returned task completes before the action does, and the
            // action's exception is logged rather than thrown to the caller.
            Background(action);
        }

        /// <summary>
        /// Starts <paramref name="action"/> on the thread pool; an exception is logged.
        /// </summary>
        public static void Background(Func<Task> action) =>
            Task.Run(async () =>
            {
                try
                {
                    await action();
                }
                catch (Exception ex)
                {
                    ex.LogException();
                }
            });

        /// <summary>
        /// Awaits <paramref name="func"/> and wraps its result, or the exception's message, in a <see cref="GenericResult{T}"/>.
        /// </summary>
        public static async Task<GenericResult<T>> Safe<T>(Func<Task<T>> func)
        {
            try
            {
                return new GenericResult<T>(await func());
            }
            catch (Exception ex)
            {
                ex.LogException();
                return new GenericResult<T>(false, ex.Message);
            }
        }

        /// <summary>
        /// This blocks the calling thread. It can deadlock if the task needs to resume on that
        /// thread's synchronization context. GetResult rethrows the task's own exception, not an
        /// AggregateException.
        /// </summary>
        public static T RunSync<T>(this Task<T> task) => task.GetAwaiter().GetResult();

        public static void RunSync(this Task task) => task.GetAwaiter().GetResult();
    }
}
