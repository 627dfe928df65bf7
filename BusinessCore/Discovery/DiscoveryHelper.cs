using System;
using System.Linq;

namespace TELTATRA.BusinessCore.Discovery
{
    /// <summary>
    /// Helpers on endpoint addresses.
    /// </summary>
    public static class DiscoveryHelper
    {
        /// <summary>
        /// Whether the host of <paramref name="address"/> is one of <paramref name="hosts"/> (names or IP addresses).
        /// </summary>
        public static bool MatchesHost(string address, string[] hosts) =>
            Uri.TryCreate(address, UriKind.Absolute, out var uri) && hosts.Any(h => string.Equals(h, uri.Host, StringComparison.OrdinalIgnoreCase));
    }
}
