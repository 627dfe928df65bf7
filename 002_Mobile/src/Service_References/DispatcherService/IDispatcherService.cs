namespace TELTATRA.Notifier.Mobile.Business.DispatcherService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="TELTATRA.BusinessCore.Interfaces", ConfigurationName="DispatcherService.IDispatcherService")]
    
    public interface IDispatcherService {
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabel", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabelResponse")]
        TELTATRA.BusinessCore.DTOs.LabelDto FetchLabel(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabel", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabelResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.LabelDto> FetchLabelAsync(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabels", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabelsResponse")]
        TELTATRA.BusinessCore.DTOs.LabelDto[] FetchLabels(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabels", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabelsResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.LabelDto[]> FetchLabelsAsync(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabelsPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabelsPageResponse")]
        TELTATRA.BusinessCore.DTOs.LabelDto[] FetchLabelsPage(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabelsPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchLabelsPageResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.LabelDto[]> FetchLabelsPageAsync(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllLabels", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllLabelsResponse")]
        TELTATRA.BusinessCore.DTOs.LabelDto[] FetchAllLabels();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllLabels", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllLabelsResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.LabelDto[]> FetchAllLabelsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRole", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRoleResponse")]
        TELTATRA.BusinessCore.DTOs.RoleDto FetchRole(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRole", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRoleResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.RoleDto> FetchRoleAsync(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRoles", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRolesResponse")]
        TELTATRA.BusinessCore.DTOs.RoleDto[] FetchRoles(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRoles", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRolesResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.RoleDto[]> FetchRolesAsync(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRolesPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRolesPageResponse")]
        TELTATRA.BusinessCore.DTOs.RoleDto[] FetchRolesPage(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRolesPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchRolesPageResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.RoleDto[]> FetchRolesPageAsync(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllRoles", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllRolesResponse")]
        TELTATRA.BusinessCore.DTOs.RoleDto[] FetchAllRoles();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllRoles", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllRolesResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.RoleDto[]> FetchAllRolesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategy", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategyResponse")]
        TELTATRA.BusinessCore.DTOs.StrategyDto FetchStrategy(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategy", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategyResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.StrategyDto> FetchStrategyAsync(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategies", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategiesResponse")]
        TELTATRA.BusinessCore.DTOs.StrategyDto[] FetchStrategies(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategies", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategiesResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.StrategyDto[]> FetchStrategiesAsync(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategiesPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategiesPageResponse")]
        TELTATRA.BusinessCore.DTOs.StrategyDto[] FetchStrategiesPage(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategiesPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchStrategiesPageResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.StrategyDto[]> FetchStrategiesPageAsync(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllStrategies", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllStrategiesResponse")]
        TELTATRA.BusinessCore.DTOs.StrategyDto[] FetchAllStrategies();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllStrategies", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllStrategiesResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.StrategyDto[]> FetchAllStrategiesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedule", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchScheduleResponse")]
        TELTATRA.BusinessCore.DTOs.ScheduleDto FetchSchedule(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedule", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchScheduleResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.ScheduleDto> FetchScheduleAsync(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedules", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedulesResponse")]
        TELTATRA.BusinessCore.DTOs.ScheduleDto[] FetchSchedules(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedules", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedulesResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.ScheduleDto[]> FetchSchedulesAsync(System.Guid[] ids);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedulesPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedulesPageResponse")]
        TELTATRA.BusinessCore.DTOs.ScheduleDto[] FetchSchedulesPage(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedulesPage", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchSchedulesPageResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.ScheduleDto[]> FetchSchedulesPageAsync(int pageNumber, int pageRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllSchedules", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllSchedulesResponse")]
        TELTATRA.BusinessCore.DTOs.ScheduleDto[] FetchAllSchedules();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllSchedules", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchAllSchedulesResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.ScheduleDto[]> FetchAllSchedulesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchUtilizers", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchUtilizersResponse")]
        TELTATRA.BusinessCore.DTOs.UtilizerDto[] FetchUtilizers(System.Guid connectionId, string moduleType);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchUtilizers", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchUtilizersResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.UtilizerDto[]> FetchUtilizersAsync(System.Guid connectionId, string moduleType);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchConnectionUtilizers", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchConnectionUtilizersResponse")]
        TELTATRA.BusinessCore.DTOs.UtilizerDto[] FetchConnectionUtilizers(System.Guid connectionId, string moduleType);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchConnectionUtilizers", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchConnectionUtilizersResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.UtilizerDto[]> FetchConnectionUtilizersAsync(System.Guid connectionId, string moduleType);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchReportUtilizers", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchReportUtilizersResponse")]
        TELTATRA.BusinessCore.DTOs.UtilizerDto[] FetchReportUtilizers(System.Guid reportId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchReportUtilizers", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/FetchReportUtilizersResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.UtilizerDto[]> FetchReportUtilizersAsync(System.Guid reportId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/HasUtilizers", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/HasUtilizersResponse")]
        System.Guid[] HasUtilizers(System.Guid[] connectionIds, string moduleType);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IDispatcherService/HasUtilizers", ReplyAction="TELTATRA.BusinessCore.Interfaces/IDispatcherService/HasUtilizersResponse")]
        System.Threading.Tasks.Task<System.Guid[]> HasUtilizersAsync(System.Guid[] connectionIds, string moduleType);
    }
}
