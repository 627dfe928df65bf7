/*
 * Windows service wrapper whose ModuleInitialization is a DispatcherModuleRuntimeHost, created on
 * first access unless another instance has been assigned.
 */
using TELTATRA.BusinessCore.ServiceBases;

namespace TELTATRA.Dispatcher.Runtime
{
    internal class DispatcherRuntimeService : ModuleServiceBase
    {
        #region Local Services Control

        private ModuleInitialization _moduleInitialization;
        protected override ModuleInitialization ModuleInitialization
        {
            get => _moduleInitialization ?? (_moduleInitialization = new DispatcherModuleRuntimeHost());
            set => _moduleInitialization = value;
        }
        #endregion
    }
}
