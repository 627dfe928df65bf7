/*
 * Runs a module's start and stop sequence. Start opens the high-priority service hosts, then the
 * ordinary ones, recording each endpoint address in ServiceEndpointCache. It then blocks until
 * every required module answers, logs the licence status and runs the two logic steps before it
 * marks ModuleState as running. Stop reverses this and clears the hosts and cached addresses, so
 * Start can run again. Derived modules plug in through the virtual members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.Licensing;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.WCF;

namespace TELTATRA.BusinessCore.ServiceBases
{
    /// <summary>
    /// Starts and stops a module: its service hosts (high priority first), the wait for the modules it requires, then its own logic.
    /// </summary>
    public abstract class ModuleInitialization
    {
        /// <summary>
        /// Filled by InitializeHighPriorityServiceHosts and kept apart from ServiceHosts, so that
        /// these hosts open first.
        /// </summary>
        private readonly Collection<ServiceHost> _highPriorityHosts = new Collection<ServiceHost>();

        /// <summary>
        /// How long to wait between two tries to reach a required module.
        /// </summary>
        public static TimeSpan RequiredModuleRetryDelay { get; set; } = TimeSpan.FromSeconds(5);

        public virtual string LocalServiceName => GetType().Name;

        protected Collection<ServiceHost> ServiceHosts { get; } = new Collection<ServiceHost>();

        protected virtual string StartingServiceMessage => $"Starting {LocalServiceName}...";

        protected virtual string ServiceStartedMessage => $"{LocalServiceName} started";

        protected virtual string StoppingServiceMessage => $"Stopping {LocalServiceName}...";

        protected virtual string ServiceStoppedMessage => $"{LocalServiceName} stopped";

        /// <summary>
        /// Empty by default, so Start waits for no module. The modules are waited for one after
        /// another, in the order given.
        /// </summary>
        protected virtual IReadOnlyCollection<ModuleGroupType> RequiredModules { get; } = new ModuleGroupType[0];

        /// <summary>
        /// Null by default, and then no licence line is logged.
        /// </summary>
        protected virtual LicenseBase LocalLicenseInstance() => null;

        protected virtual void InitializeHighPriorityServiceHosts(Collection<ServiceHost> hosts)
        {
        }

        protected virtual void InitializeServiceHosts()
        {
        }

        protected virtual Task<GenericResult> StartLogicIndependentFromModules() => Task.FromResult(new GenericResult(true));

        protected virtual Task<GenericResult> StartLogicDependentFromModules() => Task.FromResult(new GenericResult(true));

        protected virtual void OnServicesStopping()
        {
        }

        public void Start()
        {
            Logger.Log(LogType.Information, StartingServiceMessage);
            InitializeHighPriorityServiceHosts(_highPriorityHosts);
            Open(_highPriorityHosts);
            InitializeServiceHosts();
            Open(ServiceHosts);
            foreach (var module in RequiredModules)
                WaitFor(module);
            var license = LocalLicenseInstance();
            if (license != null)
                Logger.Log(LogType.Information, $"{license.ModuleFriendlyName} is {(license.IsLicensed ? "licensed" : "not licensed")}.");
            // Both steps run synchronously, independent one first. A failed result is only logged
            // as a warning, and Start still goes on to mark the module as running.
            Report("Start of the logic independent from other modules", StartLogicIndependentFromModules().RunSync());
            Report("Start of the logic dependent from other modules", StartLogicDependentFromModules().RunSync());
            ModuleState.Running = true;
            Logger.Log(LogType.Information, ServiceStartedMessage);
        }

        public void Stop()
        {
            Logger.Log(LogType.Information, StoppingServiceMessage);
            // Cleared before the hosts close, so IsRunning already reports false during shutdown.
            ModuleState.Running = false;
            OnServicesStopping();
            // Closes the ordinary hosts before the high-priority ones, the reverse of the opening
            // order.
            foreach (var host in ServiceHosts.Concat(_highPriorityHosts))
            {
                try
                {
                    host.Close();
                }
                catch (Exception ex)
                {
                    ex.LogException();
                    // Abort ends a host whose Close threw, so the loop goes on to the remaining
                    // hosts.
                    host.Abort();
                }
            }
            ServiceHosts.Clear();
            _highPriorityHosts.Clear();
            // Cleared along with the hosts, so a later Start records only the addresses it opens
            // itself.
            ServiceEndpointCache.Singleton.LocalAddresses.Clear();
            Logger.Log(LogType.Information, ServiceStoppedMessage);
        }

        private static void Open(IEnumerable<ServiceHost> hosts)
        {
            // Runs before the hosts in the batch open, so the raised thread minimum is already in
            // place when they start listening.
            ReserveThreads();
            foreach (var host in hosts)
            {
                MonoTaskOperations.ApplyToService(host);
                host.Open();
                foreach (var endpoint in host.Description.Endpoints)
                {
                    // Every endpoint of every opened host is recorded here.
                    ServiceEndpointCache.Singleton.LocalAddresses.Add(endpoint.Address.Uri);
                    Logger.Log(LogType.Information, $"{host.Description.Name} listens on {endpoint.Address.Uri}");
                }
            }
        }

        /// <summary>
        /// Each listening endpoint of Mono's WCF holds a pool thread while it waits for requests; the pool must start with enough threads
        /// for them and for the work the requests start, or each request waits for the pool to grow.
        /// </summary>
        public static void ReserveThreads()
        {
            ThreadPool.GetMinThreads(out var workers, out var completionPorts);
            // Only ever raises the minimums, never lowers them. For example, a minimum of 8
            // workers becomes 100, while 200 stays 200.
            ThreadPool.SetMinThreads(Math.Max(workers, 100), Math.Max(completionPorts, 100));
        }

        /// <summary>
        /// Waits until a module of <paramref name="module"/>'s type answers GetModuleInfo.
        /// </summary>
        private static void WaitFor(ModuleGroupType module)
        {
            // The enum name becomes the module type, which names the endpoints to look for within
            // this logical system.
            var information = new ModuleInformation(ModuleInfoHelper.GetLogicalSystemName(), module.ToString());
            while (true)
            {
                // Calls GetModuleInfo on a preferred endpoint for that module and blocks until the
                // call returns.
                var result = Invoker<IModuleInfo, ModuleInfoClient>.TryInvokePreferredAsync(client => Task.Run(() => client.GetModuleInfo()), information).RunSync();
                if (result.Succeeded)
                    return;
                Logger.Log(LogType.Warning, $"Waiting for the {module} module: {result.Error}");
                // There is no limit on tries, so Start blocks until the module answers. The
                // default wait between tries is 5 seconds.
                Thread.Sleep(RequiredModuleRetryDelay);
            }
        }

        private static void Report(string step, GenericResult result)
        {
            if (!result.Succeeded)
                Logger.Log(LogType.Warning, $"{step} reported: {result.Error}");
        }
    }

    /// <summary>
    /// A module run as a Windows service.
    /// </summary>
    public class ModuleServiceBase : ServiceBase
    {
        protected virtual ModuleInitialization ModuleInitialization { get; set; }

        /// <summary>
        /// ModuleInitialization must be set before the service starts, because it is read here
        /// without a null check.
        /// </summary>
        protected override void OnStart(string[] args) => ModuleInitialization.Start();

        protected override void OnStop() => ModuleInitialization.Stop();
    }
}
