namespace TELTATRA.Notifier.Mobile.Business.ReportingService {
    
    
    /// <summary>
    /// Class providing access to IReportingService
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ReportingServiceClient : System.ServiceModel.ClientBase<IReportingService>, IReportingService {
        
        public ReportingServiceClient() {
        }
        
        public ReportingServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ReportingServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportingServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportingServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void DoWork() {
            base.Channel.DoWork();
        }
        
        public System.Threading.Tasks.Task DoWorkAsync() {
            return base.Channel.DoWorkAsync();
        }
        
        public TELTATRA.BusinessCore.DTOs.GeneralReportDto[] FetchAllGeneralReports() {
            return base.Channel.FetchAllGeneralReports();
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.GeneralReportDto[]> FetchAllGeneralReportsAsync() {
            return base.Channel.FetchAllGeneralReportsAsync();
        }
        
        public TELTATRA.BusinessCore.DTOs.GeneralReportDto[] FetchGeneralReports(System.Guid[] ids) {
            return base.Channel.FetchGeneralReports(ids);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.GeneralReportDto[]> FetchGeneralReportsAsync(System.Guid[] ids) {
            return base.Channel.FetchGeneralReportsAsync(ids);
        }
        
        public TELTATRA.BusinessCore.DTOs.GeneralReportDto[] FetchGeneralReportsPage(int pageNumber, int pageRows) {
            return base.Channel.FetchGeneralReportsPage(pageNumber, pageRows);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.GeneralReportDto[]> FetchGeneralReportsPageAsync(int pageNumber, int pageRows) {
            return base.Channel.FetchGeneralReportsPageAsync(pageNumber, pageRows);
        }
        
        public TELTATRA.BusinessCore.DTOs.GeneralReportDto FetchGeneralReport(System.Guid id) {
            return base.Channel.FetchGeneralReport(id);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.GeneralReportDto> FetchGeneralReportAsync(System.Guid id) {
            return base.Channel.FetchGeneralReportAsync(id);
        }
    }
}
