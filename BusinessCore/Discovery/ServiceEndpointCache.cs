using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.Discovery
{
    /// <summary>
    /// The other modules' endpoints: the client endpoints of the configuration. An endpoint's name is its module type
    /// (<c>Email</c>, <c>Dispatcher</c>, …), with <c>#2</c>, <c>#3</c> for further instances.
    /// </summary>
    public class ServiceEndpointCache
    {
        /// <summary>
        /// Null until the first query reads the configuration. Refresh swaps in a new list rather
        /// than changing this one, so a query already enumerating keeps the list it started with.
        /// </summary>
        private List<ChannelEndpointElement> _endpoints;

        public static ServiceEndpointCache Singleton { get; } = new ServiceEndpointCache();

        /// <summary>
        /// The addresses this process's own services listen on.
        /// </summary>
        public ICollection<Uri> LocalAddresses { get; } = new HashSet<Uri>();

        /// <summary>
        /// Reads the endpoints again from the configuration file.
        /// </summary>
        public void Refresh()
        {
            ConfigurationManager.RefreshSection("system.serviceModel/client");
            // Mono's RefreshSection does nothing: its configuration system drops the configuration it holds, so the file is read again.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            // Where these private fields do not exist, the null-conditional accesses make this
            // step do nothing.
            system?.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(system, null);
            var section = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            // A missing section gives an empty list, so later queries do not read the file again.
            _endpoints = section?.Endpoints.Cast<ChannelEndpointElement>().ToList() ?? new List<ChannelEndpointElement>();
        }

        /// <summary>
        /// The names of the endpoints of <paramref name="contract"/> (of any contract when it is null) whose module type is the one of
        /// <paramref name="moduleInformation"/> (any when it is empty), this process's own left out when <paramref name="excludeLocal"/>.
        /// </summary>
        public IList<string> GetEndpointNames(Type contract, ModuleInformation moduleInformation, bool excludeLocal = false) =>
            Endpoints(contract, moduleInformation).Where(e => !excludeLocal || !IsLocal(e.Address)).Select(e => e.Name).ToList();

        /// <summary>
        /// Unlike GetEndpointNames, this never leaves out this process's own endpoints.
        /// </summary>
        public IList<Uri> GetAddresses(Type contract, ModuleInformation moduleInformation) =>
            Endpoints(contract, moduleInformation).Select(e => e.Address).ToList();

        /// <summary>
        /// Whether <paramref name="address"/> is served by this process: it names this machine, and one of its services listens on
        /// the same port.
        /// </summary>
        public bool IsLocal(Uri address) => LocalAddresses.Any(a => a.Port == address.Port && a.Scheme == address.Scheme) &&
            (address.IsLoopback || LocalAddresses.Any(a => a.Host == address.Host) || DiscoveryHelper.MatchesHost(address.ToString(), DiscoveryHelper.LocalHosts()));

        private IEnumerable<ChannelEndpointElement> Endpoints(Type contract, ModuleInformation moduleInformation)
        {
            if (_endpoints == null)
                Refresh();
            // This must equal the contract attribute of the configured endpoint: the attribute's
            // ConfigurationName when set, else the type's full name.
            var contractName = contract == null ? null : contract.GetCustomAttribute<ServiceContractAttribute>()?.ConfigurationName ?? contract.FullName;
            var moduleType = moduleInformation?.ModuleType ?? string.Empty;
            // Ordinal and case-sensitive. For example, "Email" matches "Email" and "Email#2" but
            // not "EmailArchive" or "email".
            return _endpoints.Where(e => (contractName == null || e.Contract == contractName) &&
                                         (moduleType.Length == 0 || e.Name == moduleType || e.Name.StartsWith(moduleType + "#", StringComparison.Ordinal)));
        }
    }
}
