using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.Licensing
{
    /// <summary>
    /// The licence service of the Router module: grants a module its licence, or says why not.
    /// </summary>
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces")]
    public interface ILicenseService
    {
        [OperationContract]
        Task<GenericResult<LicenseDto>> RequestLicense(string module, string system);
    }

    /// <summary>
    /// Client of <see cref="ILicenseService"/>.
    /// </summary>
    public class LicenseServiceClient : ClientBase<ILicenseService>, ILicenseService
    {
        public LicenseServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public Task<GenericResult<LicenseDto>> RequestLicense(string module, string system) => Channel.RequestLicense(module, system);
    }
}
