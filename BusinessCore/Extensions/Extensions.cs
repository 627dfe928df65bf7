using System;
using System.Collections.Generic;
using System.Linq;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.Extensions
{
    /// <summary>
    /// Small helpers on common types.
    /// </summary>
    public static class Extensions
    {
        public static bool IsEmpty(this Guid id) => id == Guid.Empty;

        /// <summary>
        /// The text without every occurrence of <paramref name="toRemove"/>.
        /// </summary>
        public static string Remove(this string text, string toRemove) => text.Replace(toRemove, string.Empty);

        /// <summary>
        /// One result: succeeded when all did, else failed with the errors of those that failed.
        /// </summary>
        public static GenericResult AppendFailed(this IEnumerable<GenericResult> results)
        {
            var failed = results.Where(r => r == null || !r.Succeeded).ToList();
            return failed.Count == 0 ? new GenericResult(true) : new GenericResult(string.Join(Environment.NewLine, failed.Select(r => r?.Error)));
        }
    }
}
