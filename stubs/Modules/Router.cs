// Stand-in for the Router module (stubs/Modules): answers the required-module check, and a licence service that always refuses.
using System.Threading.Tasks;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.Licensing;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.Modules.StandIns
{
    public class RouterModuleInfo : IModuleInfo
    {
        public ModuleInfo GetModuleInfo() => new ModuleInfo("Router", "Router", System.Environment.MachineName);
    }

    public class LicenseService : ILicenseService
    {
        public Task<GenericResult<LicenseDto>> RequestLicense(string module, string system)
        {
            System.Console.WriteLine($"[Router] licence asked for {module} on {system}: refused");
            return Task.FromResult(new GenericResult<LicenseDto>(false, $"No licence is installed for {module} on {system}."));
        }
    }
}
