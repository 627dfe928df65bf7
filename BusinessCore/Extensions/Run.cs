using System;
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

        public static T RunSync<T>(this Task<T> task) => task.GetAwaiter().GetResult();

        public static void RunSync(this Task task) => task.GetAwaiter().GetResult();
    }
}
