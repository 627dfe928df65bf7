using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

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

        /// <summary>
        /// Read once per process, so addresses or a host name that change later are not seen until
        /// restart.
        /// </summary>
        private static readonly Lazy<string[]> LocalHostNames = new Lazy<string[]>(() =>
        {
            var hostname = Dns.GetHostName();
            try
            {
                return Dns.GetHostAddresses(hostname).Select(a => a.ToString()).Concat(new[] { hostname }).ToArray();
            }
            catch (SocketException)
            {
                // When the name does not resolve, the bare host name can still be matched.
                return new[] { hostname };
            }
        });

        /// <summary>
        /// The name and IP addresses of this machine.
        /// </summary>
        public static string[] LocalHosts() => LocalHostNames.Value;
    }
}
