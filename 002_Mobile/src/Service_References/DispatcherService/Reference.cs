namespace TELTATRA.Notifier.Mobile.Business.DispatcherService {
    /// <summary>
    /// Class providing access to IDispatcherService
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DispatcherServiceClient : System.ServiceModel.ClientBase<IDispatcherService>, IDispatcherService {
        
        public DispatcherServiceClient() {
        }
        
        public DispatcherServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DispatcherServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DispatcherServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DispatcherServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public TELTATRA.BusinessCore.DTOs.LabelDto FetchLabel(System.Guid id) {
            return base.Channel.FetchLabel(id);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.LabelDto> FetchLabelAsync(System.Guid id) {
            return base.Channel.FetchLabelAsync(id);
        }
        
        public TELTATRA.BusinessCore.DTOs.LabelDto[] FetchLabels(System.Guid[] ids) {
            return base.Channel.FetchLabels(ids);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.LabelDto[]> FetchLabelsAsync(System.Guid[] ids) {
            return base.Channel.FetchLabelsAsync(ids);
        }
        
        public TELTATRA.BusinessCore.DTOs.LabelDto[] FetchLabelsPage(int pageNumber, int pageRows) {
            return base.Channel.FetchLabelsPage(pageNumber, pageRows);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.LabelDto[]> FetchLabelsPageAsync(int pageNumber, int pageRows) {
            return base.Channel.FetchLabelsPageAsync(pageNumber, pageRows);
        }
        
        public TELTATRA.BusinessCore.DTOs.LabelDto[] FetchAllLabels() {
            return base.Channel.FetchAllLabels();
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.LabelDto[]> FetchAllLabelsAsync() {
            return base.Channel.FetchAllLabelsAsync();
        }
        
        public TELTATRA.BusinessCore.DTOs.RoleDto FetchRole(System.Guid id) {
            return base.Channel.FetchRole(id);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.RoleDto> FetchRoleAsync(System.Guid id) {
            return base.Channel.FetchRoleAsync(id);
        }
        
        public TELTATRA.BusinessCore.DTOs.RoleDto[] FetchRoles(System.Guid[] ids) {
            return base.Channel.FetchRoles(ids);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.RoleDto[]> FetchRolesAsync(System.Guid[] ids) {
            return base.Channel.FetchRolesAsync(ids);
        }
        
        public TELTATRA.BusinessCore.DTOs.RoleDto[] FetchRolesPage(int pageNumber, int pageRows) {
            return base.Channel.FetchRolesPage(pageNumber, pageRows);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.RoleDto[]> FetchRolesPageAsync(int pageNumber, int pageRows) {
            return base.Channel.FetchRolesPageAsync(pageNumber, pageRows);
        }
        
        public TELTATRA.BusinessCore.DTOs.RoleDto[] FetchAllRoles() {
            return base.Channel.FetchAllRoles();
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.RoleDto[]> FetchAllRolesAsync() {
            return base.Channel.FetchAllRolesAsync();
        }
        
        public TELTATRA.BusinessCore.DTOs.StrategyDto FetchStrategy(System.Guid id) {
            return base.Channel.FetchStrategy(id);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.StrategyDto> FetchStrategyAsync(System.Guid id) {
            return base.Channel.FetchStrategyAsync(id);
        }
        
        public TELTATRA.BusinessCore.DTOs.StrategyDto[] FetchStrategies(System.Guid[] ids) {
            return base.Channel.FetchStrategies(ids);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.StrategyDto[]> FetchStrategiesAsync(System.Guid[] ids) {
            return base.Channel.FetchStrategiesAsync(ids);
        }
        
        public TELTATRA.BusinessCore.DTOs.StrategyDto[] FetchStrategiesPage(int pageNumber, int pageRows) {
            return base.Channel.FetchStrategiesPage(pageNumber, pageRows);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.StrategyDto[]> FetchStrategiesPageAsync(int pageNumber, int pageRows) {
            return base.Channel.FetchStrategiesPageAsync(pageNumber, pageRows);
        }
        
        public TELTATRA.BusinessCore.DTOs.StrategyDto[] FetchAllStrategies() {
            return base.Channel.FetchAllStrategies();
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.StrategyDto[]> FetchAllStrategiesAsync() {
            return base.Channel.FetchAllStrategiesAsync();
        }
        
        public TELTATRA.BusinessCore.DTOs.ScheduleDto FetchSchedule(System.Guid id) {
            return base.Channel.FetchSchedule(id);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.ScheduleDto> FetchScheduleAsync(System.Guid id) {
            return base.Channel.FetchScheduleAsync(id);
        }
        
        public TELTATRA.BusinessCore.DTOs.ScheduleDto[] FetchSchedules(System.Guid[] ids) {
            return base.Channel.FetchSchedules(ids);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.ScheduleDto[]> FetchSchedulesAsync(System.Guid[] ids) {
            return base.Channel.FetchSchedulesAsync(ids);
        }
        
        public TELTATRA.BusinessCore.DTOs.ScheduleDto[] FetchSchedulesPage(int pageNumber, int pageRows) {
            return base.Channel.FetchSchedulesPage(pageNumber, pageRows);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.ScheduleDto[]> FetchSchedulesPageAsync(int pageNumber, int pageRows) {
            return base.Channel.FetchSchedulesPageAsync(pageNumber, pageRows);
        }
        
        public TELTATRA.BusinessCore.DTOs.ScheduleDto[] FetchAllSchedules() {
            return base.Channel.FetchAllSchedules();
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.ScheduleDto[]> FetchAllSchedulesAsync() {
            return base.Channel.FetchAllSchedulesAsync();
        }
        
        public TELTATRA.BusinessCore.DTOs.UtilizerDto[] FetchUtilizers(System.Guid connectionId, string moduleType) {
            return base.Channel.FetchUtilizers(connectionId, moduleType);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.UtilizerDto[]> FetchUtilizersAsync(System.Guid connectionId, string moduleType) {
            return base.Channel.FetchUtilizersAsync(connectionId, moduleType);
        }
        
        public TELTATRA.BusinessCore.DTOs.UtilizerDto[] FetchConnectionUtilizers(System.Guid connectionId, string moduleType) {
            return base.Channel.FetchConnectionUtilizers(connectionId, moduleType);
        }

        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.UtilizerDto[]> FetchConnectionUtilizersAsync(System.Guid connectionId, string moduleType) {
            return base.Channel.FetchConnectionUtilizersAsync(connectionId, moduleType);
        }
        
        public TELTATRA.BusinessCore.DTOs.UtilizerDto[] FetchReportUtilizers(System.Guid reportId) {
            return base.Channel.FetchReportUtilizers(reportId);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.DTOs.UtilizerDto[]> FetchReportUtilizersAsync(System.Guid reportId) {
            return base.Channel.FetchReportUtilizersAsync(reportId);
        }
        
        public System.Guid[] HasUtilizers(System.Guid[] connectionIds, string moduleType) {
            return base.Channel.HasUtilizers(connectionIds, moduleType);
        }
        
        public System.Threading.Tasks.Task<System.Guid[]> HasUtilizersAsync(System.Guid[] connectionIds, string moduleType) {
            return base.Channel.HasUtilizersAsync(connectionIds, moduleType);
        }
    }
}
