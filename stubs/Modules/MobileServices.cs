// Stand-ins for the Mobile module's configuration service and the Reporting module's service (stubs/Modules): gateway credentials
// are checked against the accounts of App.config (MobileAccount:<user> = password); invitations, cloud routes and gateway renames
// are recorded and printed; general reports come from App.config (GeneralReport:<id> = number;name;description).
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Notifier.Mobile.Business.MobileConfigurationService;
using TELTATRA.Notifier.Mobile.Business.ReportingService;

namespace TELTATRA.Modules.StandIns
{
    public class MobileConfigurationService : IConfigurationService
    {
        /// <summary>
        /// What the service was told, in order.
        /// </summary>
        public static ConcurrentQueue<string> Records { get; } = new ConcurrentQueue<string>();

        private static void Record(string text)
        {
            Records.Enqueue(text);
            Console.WriteLine("[Mobile configuration] " + text);
        }

        public GenericResult TestGatewayCredentials(string username, string password, bool isHubUsed, string hostName, int port)
        {
            var expected = ConfigurationManager.AppSettings["MobileAccount:" + username];
            var result = expected == null || expected != password
                ? new GenericResult($"The user name or password of {username} is not valid.")
                : isHubUsed && string.IsNullOrWhiteSpace(hostName)
                    ? new GenericResult("The Mobile hub needs a host name.")
                    : new GenericResult(true);
            Record($"TestGatewayCredentials {username}{(isHubUsed ? $" via hub {hostName}:{port}" : "")}: {(result.Succeeded ? "accepted" : result.Error)}");
            return result;
        }

        public Task<GenericResult> TestGatewayCredentialsAsync(string username, string password, bool isHubUsed, string hostName, int port) =>
            Task.FromResult(TestGatewayCredentials(username, password, isHubUsed, hostName, port));

        public GenericResult ResendInvitation(string email)
        {
            Record($"ResendInvitation {email}");
            return new GenericResult(true);
        }

        public Task<GenericResult> ResendInvitationAsync(string email) => Task.FromResult(ResendInvitation(email));

        public void UpdateGateway(string oldGatewayName, string newGatewayName) => Record($"UpdateGateway '{oldGatewayName}' -> '{newGatewayName}'");

        public Task UpdateGatewayAsync(string oldGatewayName, string newGatewayName) => Task.Run(() => UpdateGateway(oldGatewayName, newGatewayName));

        public void UpdateCloudRoute(Guid connectionId) => Record($"UpdateCloudRoute {connectionId}");

        public Task UpdateCloudRouteAsync(Guid connectionId) => Task.Run(() => UpdateCloudRoute(connectionId));

        public void DeleteCloudRoute(Guid connectionId, string emailAddress) => Record($"DeleteCloudRoute {connectionId} {emailAddress}");

        public Task DeleteCloudRouteAsync(Guid connectionId, string emailAddress) => Task.Run(() => DeleteCloudRoute(connectionId, emailAddress));

        public GetModuleInfoResponse GetModuleInfo(GetModuleInfoRequest request) =>
            new GetModuleInfoResponse(new ModuleInfo("Mobile", "Mobile", Environment.MachineName));

        public Task<GetModuleInfoResponse> GetModuleInfoAsync(GetModuleInfoRequest request) => Task.FromResult(GetModuleInfo(request));

        public string GetCloudHost() => ConfigurationManager.AppSettings["CloudHost"];

        public Task<string> GetCloudHostAsync() => Task.FromResult(GetCloudHost());
    }

    public class ReportingService : IReportingService
    {
        private static GeneralReportDto[] Reports() =>
            ConfigurationManager.AppSettings.AllKeys.Where(k => k.StartsWith("GeneralReport:", StringComparison.Ordinal)).Select(k =>
            {
                var fields = ConfigurationManager.AppSettings[k].Split(';');
                return new GeneralReportDto { Id = Guid.Parse(k.Substring("GeneralReport:".Length)), Number = int.Parse(fields[0]), Name = fields[1], Description = fields[2] };
            }).OrderBy(r => r.Number).ToArray();

        public void DoWork() => throw new NotSupportedException();

        public Task DoWorkAsync() => throw new NotSupportedException();

        public GeneralReportDto[] FetchAllGeneralReports() => Reports();

        public Task<GeneralReportDto[]> FetchAllGeneralReportsAsync() => Task.FromResult(FetchAllGeneralReports());

        public GeneralReportDto[] FetchGeneralReports(Guid[] ids) => Reports().Where(r => ids.Contains(r.Id)).ToArray();

        public Task<GeneralReportDto[]> FetchGeneralReportsAsync(Guid[] ids) => Task.FromResult(FetchGeneralReports(ids));

        public GeneralReportDto[] FetchGeneralReportsPage(int pageNumber, int pageRows) => Reports().Skip((pageNumber - 1) * pageRows).Take(pageRows).ToArray();

        public Task<GeneralReportDto[]> FetchGeneralReportsPageAsync(int pageNumber, int pageRows) => Task.FromResult(FetchGeneralReportsPage(pageNumber, pageRows));

        public GeneralReportDto FetchGeneralReport(Guid id) => Reports().FirstOrDefault(r => r.Id == id);

        public Task<GeneralReportDto> FetchGeneralReportAsync(Guid id) => Task.FromResult(FetchGeneralReport(id));
    }
}
