using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.Resources;

namespace TELTATRA.BusinessCore.Licensing
{
    /// <summary>
    /// A module's licence, asked from the licence service of the Router module. No licence is kept or made here: while the service
    /// refuses, the module is unlicensed and every licensed feature stays off.
    /// </summary>
    public abstract class LicenseBase
    {
        private readonly Dictionary<string, string> _messages = new Dictionary<string, string>();
        private LicenseDto _license;

        protected LicenseBase(string moduleFriendlyName)
        {
            ModuleFriendlyName = moduleFriendlyName;
        }

        public string ModuleFriendlyName { get; }

        /// <summary>
        /// Why the licence service granted no licence; null once it has.
        /// </summary>
        public string RefusalReason { get; private set; }

        /// <summary>
        /// The messages of the last evaluations of the local licence limits.
        /// </summary>
        public List<string> LicenseMessages => _messages.Values.ToList();

        public bool IsGELicenseType => _license?.LicenseType == "GE";

        public bool IsGalletoLicenseType => _license?.LicenseType == "Galleto";

        public bool IsWin911LicenseType => _license?.LicenseType == "Win911";

        public bool IsOemLicenseType => _license?.LicenseType == "OEM";

        public ProductTierType ProductTierType => _license?.ProductTier ?? ProductTierType.None;

        /// <summary>
        /// The product code of the module in the licence's title: GE or Galleto (WW), else 0.
        /// </summary>
        public uint ModuleProductCode => IsGELicenseType ? GeModuleProductCode : IsGalletoLicenseType ? WwModuleProductCode : 0;

        public virtual Collection<uint> ModuleAdditionalCodes => new Collection<uint>();

        public abstract bool IsLicensed { get; }

        protected abstract uint GeModuleProductCode { get; }

        protected abstract uint WwModuleProductCode { get; }

        protected abstract string DalFactoryType { get; }

        /// <summary>
        /// Asks the licence service for this module's licence.
        /// </summary>
        protected void Initialize()
        {
            var result = Invoker<ILicenseService, LicenseServiceClient>.TryInvokePreferredAsync(
                client => client.RequestLicense(ModuleFriendlyName, ModuleInfoHelper.GetLogicalSystemName()),
                new ModuleInformation(ModuleInfoHelper.GetLogicalSystemName(), ModuleGroupType.Router.ToString())).RunSync();
            _license = result.Succeeded && result.Result.Succeeded ? result.Result.Result : null;
            RefusalReason = _license != null ? null : result.Succeeded ? result.Result.Error : result.Error;
            if (_license == null)
                Logger.Log(LogType.Warning, string.Format(StringResources.Message_NotLicensed, ModuleFriendlyName, RefusalReason));
        }

        /// <summary>
        /// The value of a feature of the licence, shifted right by <paramref name="offset"/> bits; 0 when the licence lacks it.
        /// </summary>
        protected uint GetFeatureMapValue(uint productCode, int featureCode, int offset) =>
            _license?.FeatureMap != null && _license.FeatureMap.TryGetValue($"{productCode}/{featureCode}", out var value) ? value >> offset : 0;

        protected uint GetFeatureMapValue(int featureCode, int offset) => GetFeatureMapValue(0, featureCode, offset);

        protected bool IsProductCodeLicensed(uint productCode) => _license?.ProductCodes?.Contains(productCode) == true;

        /// <summary>
        /// Evaluates the module's local licence limits into <see cref="LicenseMessages"/>.
        /// </summary>
        public virtual Task LoadLocalLicenseMessages() => Task.CompletedTask;

        /// <summary>
        /// Notes a message when more objects of <paramref name="objectTypeName"/> (a list type) are stored than <paramref name="limit"/>.
        /// </summary>
        protected Task EvaluateObjectCardinalityLicense(string objectTypeName, string friendlyName, string label, uint limit)
        {
            var listType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == objectTypeName);
            var count = DtoMapper.Stored(listType.BaseType.GetGenericArguments()[1]).Count;
            Note(objectTypeName, count > limit, string.Format(StringResources.Message_ObjectLimitExceeded, label, count, friendlyName, limit));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Notes a message when more than one instance of the module is configured and the module is unlicensed.
        /// </summary>
        protected Task EvaluateObjectRedundancyLicense(string moduleType, string moduleFriendlyName, string system, string peerGroup)
        {
            var instances = ServiceEndpointCache.Singleton.GetEndpointNames(null, new ModuleInformation(system, moduleType)).Distinct().Count();
            Note(moduleType + "#redundancy", instances > 1 && !IsLicensed,
                string.Format(StringResources.Message_RedundancyNotLicensed, moduleFriendlyName, peerGroup, instances));
            return Task.CompletedTask;
        }

        private void Note(string key, bool breached, string message)
        {
            if (breached)
                _messages[key] = message;
            else
                _messages.Remove(key);
        }
    }
}
