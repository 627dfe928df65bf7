/*
 * Defines the dispatcher module for the shared ModuleInitialization base. It supplies the license,
 * status messages and the required Router module group, and registers its WCF hosts in two groups.
 * Module-independent startup starts the database pruner and the strategy manager and loads all
 * caches and tactic blocks. Module-dependent startup refreshes every connection. On stopping, it
 * shuts down the strategy manager, connection provider and pruner before the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Licensing;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.ServiceBases;
using TELTATRA.BusinessCore.WCF;
using TELTATRA.Dispatcher.AppServer;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Licensing;
using TELTATRA.Dispatcher.Runtime.Cache;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;

namespace TELTATRA.Dispatcher.Runtime
{
    // Dispatcher Host
    internal class DispatcherModuleRuntimeHost : ModuleInitialization
    {
        protected override LicenseBase LocalLicenseInstance() => TELTATRA.Dispatcher.Business.Licensing.License.Instance;

        public override string LocalServiceName => GetType().Name;

        protected override string StartingServiceMessage => "Starting Dispatcher Service...";

        protected override string ServiceStartedMessage => "Dispatcher Service Started";

        protected override string StoppingServiceMessage => "Stopping Dispatcher Service...";

        protected override string ServiceStoppedMessage => "Dispatcher Service Stopped";

        /// <summary>
        /// RequiredModules lists only ModuleGroupType.Router.
        /// </summary>
        protected override IReadOnlyCollection<ModuleGroupType> RequiredModules { get; } =
            new[] { ModuleGroupType.Router };

        /// <summary>
        /// These four hosts go into the collection supplied by the base class, separate from
        /// ServiceHosts filled in InitializeServiceHosts.
        /// </summary>
        protected override void InitializeHighPriorityServiceHosts(Collection<ServiceHost> hosts)
        {
            hosts.Add(new ServiceHost(typeof(WcfPortal)));
            hosts.Add(new ServiceHost(typeof(ModuleInformationService)));
            hosts.Add(new ServiceHost(typeof(GuiHostService)));
            hosts.Add(new ServiceHost(typeof(RequestStatus)));
        }

        protected override void InitializeServiceHosts()
        {
            // Each host is built from a service type, so WCF creates the service objects itself.
            // Classes such as AlarmAction and DispatcherConfiguration therefore get their
            // collaborators from their property defaults.
            ServiceHosts.Add(new ServiceHost(typeof(DispatcherService)));
            ServiceHosts.Add(new ServiceHost(typeof(NotificationSettingService)));
            ServiceHosts.Add(new ServiceHost(typeof(DispatcherRuntime)));
            ServiceHosts.Add(new ServiceHost(typeof(RuntimeInfo)));
            ServiceHosts.Add(new ServiceHost(typeof(StandbyActivate)));
            ServiceHosts.Add(new ServiceHost(typeof(EventSink)));
            ServiceHosts.Add(new ServiceHost(typeof(AlarmAction)));
            ServiceHosts.Add(new ServiceHost(typeof(DispatcherConfiguration)));
            ServiceHosts.Add(new ServiceHost(typeof(Services.AlarmBroadcaster)));
        }

        #region Logic

        protected override async Task<GenericResult> StartLogicDependentFromModules()
        {
            return await ConnectionProvider.Singleton.RefreshAll();
        }

        protected override async Task<GenericResult> StartLogicIndependentFromModules()
        {
            return await BuildRuntimeCache();
        }

        protected override void OnServicesStopping()
        {
            // Strategy handling stops first, then connections are disposed and the pruner timer
            // halted, and only then does the base stopping logic run.
            StrategyInstanceManager.Singleton.Stop();
            ConnectionProvider.Singleton.Dispose();
            DbPruner.Singleton.Stop();
            base.OnServicesStopping();
        }

        private async Task<GenericResult> BuildRuntimeCache()
        {
            DbPruner.Singleton.Start();
            // Reading the property forces the singleton to be created now, so it can take standby
            // and reset requests from the start.
            _ = StrategyInstanceManager.Singleton; // takes standby and reset requests from the start

            // The four caches load concurrently, and the call waits until all four finish; results
            // holds one GenericResult per cache.
            var results = await Task.WhenAll(NotificationPolicyCache.Singleton.RefreshAll(),
                Cache.BasicTacticCache.Singleton.RefreshAll(), Cache.TacticCache.Singleton.RefreshAll(),
                ScheduleCache.Singleton.RefreshAll());

            var factory = new BlockBaseFactory();

            // This pass depends on the tactic cache loaded above. Blocks of each tactic with a
            // non-empty id are refreshed synchronously, one after another, through a single
            // factory.
            foreach (var tactic in TacticCache.Singleton.GetAll())
            {
                if (tactic.Id != Guid.Empty)
                {
                    foreach (var blockInfo in tactic.Blocks)
                    {
                        factory.RefreshBlock(blockInfo.BlockId, blockInfo.BlockCategory).RunSync();
                    }
                }
            }

            // Only the four cache refresh results are merged by AppendFailed; block refresh
            // outcomes are not part of the returned result.
            return results.AppendFailed();
        }
        #endregion
    }
}
