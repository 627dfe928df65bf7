using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.WCF;

namespace TELTATRA.BusinessCore.Discovery
{
    /// <summary>
    /// The lock lives in this non-generic class because a static in Invoker&lt;,&gt; would be a
    /// separate object for each TInterface/TClient pair, and client creation would then not be
    /// serialized across contracts.
    /// </summary>
    internal static class Invoker
    {
        /// <summary>
        /// Clients are made one at a time: Mono's WCF reads its configuration types without a lock, so two clients made at once on two threads can fail.
        /// </summary>
        internal static readonly object ClientSync = new object();
    }

    /// <summary>
    /// Calls other modules: a client is made for each endpoint of the contract and module type, and the result, or why there is
    /// none, comes back in a <see cref="GenericResult"/>; nothing is thrown.
    /// </summary>
    public static class Invoker<TInterface, TClient>
        where TInterface : class
        where TClient : ClientBase<TInterface>, TInterface
    {
        /// <summary>
        /// Shared by all calls of one TInterface/TClient pair. The first call starts at index 1,
        /// because Increment returns the new value.
        /// </summary>
        private static int _roundRobin;

        /// <summary>
        /// The result of the first endpoint that answers.
        /// </summary>
        public static async Task<GenericResult<TResult>> TryInvokePreferredAsync<TResult>(Func<TClient, Task<TResult>> func, ModuleInformation moduleInformation)
        {
            var names = EndpointNames(moduleInformation);
            // With no endpoints the loop never runs and this error is returned. Otherwise the last
            // endpoint's failure is returned.
            var result = NoEndpoint<TResult>(moduleInformation);
            foreach (var name in names)
            {
                result = await TryInvoke(name, func);
                if (result.Succeeded)
                    break;
            }
            return result;
        }

        public static async Task<GenericResult> TryInvokePreferredAsync(Func<TClient, Task> func, ModuleInformation moduleInformation) =>
            await TryInvokePreferredAsync<bool>(Returning(func), moduleInformation);

        /// <summary>
        /// Calls the endpoints in turn, from the one after the last called, until one answers.
        /// </summary>
        public static async Task<GenericResult> TryInvokeRoundRobinAsync(Func<TClient, Task> func, ModuleInformation moduleInformation)
        {
            var names = EndpointNames(moduleInformation);
            var start = Interlocked.Increment(ref _roundRobin);
            GenericResult result = NoEndpoint<bool>(moduleInformation);
            for (var i = 0; i < names.Length; i++)
            {
                // The uint cast keeps the index non-negative after wrapping. For example,
                // int.MinValue becomes 2147483648, which is 2 mod 3, following int.MaxValue at 1
                // mod 3.
                result = await TryInvoke(names[(int)((uint)(start + i) % (uint)names.Length)], Returning(func)); // the counter wraps past int.MaxValue
                if (result.Succeeded)
                    break;
            }
            return result;
        }

        /// <summary>
        /// Calls every endpoint; succeeds when all answer.
        /// </summary>
        public static Task<GenericResult> TryInvokeAllAsync(Func<TClient, Task> func, ModuleInformation moduleInformation) =>
            InvokeAll(EndpointNames(moduleInformation), func, moduleInformation);

        /// <summary>
        /// Calls every endpoint but this process's own; succeeds when all answer (and when there is none).
        /// </summary>
        public static async Task<GenericResult> TryInvokeAllPeersAsync(Func<TClient, Task> func, ModuleInformation moduleInformation)
        {
            var peers = ServiceEndpointCache.Singleton.GetEndpointNames(typeof(TInterface), moduleInformation, excludeLocal: true).ToArray();
            // Unlike InvokeAll, an empty list counts as success here, so a process that is the
            // only instance of its module type is not reported as failing.
            return peers.Length == 0 ? new GenericResult(true) : await InvokeAll(peers, func, moduleInformation);
        }

        private static async Task<GenericResult> InvokeAll(string[] names, Func<TClient, Task> func, ModuleInformation moduleInformation)
        {
            if (names.Length == 0)
                return NoEndpoint<bool>(moduleInformation);
            // All endpoints are called at once. TryInvoke catches every exception, so WhenAll
            // never faults and each result is kept.
            var results = await Task.WhenAll(names.Select(n => TryInvoke(n, Returning(func))));
            var failed = results.Where(r => !r.Succeeded).ToList();
            // Each error is already prefixed with its endpoint name. They are joined by single
            // spaces.
            return failed.Count == 0 ? new GenericResult(true) : new GenericResult(string.Join(" ", failed.Select(r => r.Error)));
        }

        private static string[] EndpointNames(ModuleInformation moduleInformation) =>
            ServiceEndpointCache.Singleton.GetEndpointNames(typeof(TInterface), moduleInformation).ToArray();

        private static GenericResult<TResult> NoEndpoint<TResult>(ModuleInformation moduleInformation) =>
            new GenericResult<TResult>(false, $"No endpoint of {typeof(TInterface).Name} for module type '{moduleInformation?.ModuleType}' is configured.");

        private static Func<TClient, Task<bool>> Returning(Func<TClient, Task> func) =>
            async client =>
            {
                await func(client);
                return true;
            };

        private static async Task<GenericResult<TResult>> TryInvoke<TResult>(string endpointName, Func<TClient, Task<TResult>> func)
        {
            TClient client = null;
            try
            {
                lock (Invoker.ClientSync)
                {
                    // TClient needs a constructor that takes the endpoint configuration name. The
                    // mends must be applied before the client's first call.
                    client = (TClient)Activator.CreateInstance(typeof(TClient), endpointName);
                    MonoTaskOperations.ApplyToClient(client.Endpoint);
                }
                var result = await func(client);
                // Close is only tried after success. If Close throws, the catch aborts the client
                // and the call is reported as failed even though func succeeded.
                client.Close();
                return new GenericResult<TResult>(result);
            }
            catch (Exception ex)
            {
                // Null when construction failed. Abort is used rather than Close, because Close on
                // a faulted channel throws.
                client?.Abort();
                return new GenericResult<TResult>(false, $"{endpointName}: {ex.Message}");
            }
        }
    }
}
