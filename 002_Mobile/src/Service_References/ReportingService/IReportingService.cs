namespace TELTATRA.Notifier.Mobile.Business.ReportingService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="TELTATRA.BusinessCore.Interfaces", ConfigurationName="ReportingService.IReportingService")]
    public interface IReportingService {
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/DoWork", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/DoWorkResponse")]
        void DoWork();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/DoWork", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/DoWorkResponse")]
        System.Threading.Tasks.Task DoWorkAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchAllGeneralReports", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchAllGeneralReportsResponse")]
        TELTATRA.BusinessCore.DTOs.GeneralReportDto[] FetchAllGeneralReports();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchAllGeneralReports", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchAllGeneralReportsResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.GeneralReportDto[]> FetchAllGeneralReportsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReports", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReportsResponse")]
        TELTATRA.BusinessCore.DTOs.GeneralReportDto[] FetchGeneralReports(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReports", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReportsResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.GeneralReportDto[]> FetchGeneralReportsAsync(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReportsPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReportsPageResponse")]
        TELTATRA.BusinessCore.DTOs.GeneralReportDto[] FetchGeneralReportsPage(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReportsPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReportsPageResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.GeneralReportDto[]> FetchGeneralReportsPageAsync(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReport", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReportResponse")]
        TELTATRA.BusinessCore.DTOs.GeneralReportDto FetchGeneralReport(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReport", ReplyAction="TELTATRA.BusinessCore.Interfaces/IReportingService/FetchGeneralReportResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.GeneralReportDto> FetchGeneralReportAsync(System.Guid id);
    }
}
