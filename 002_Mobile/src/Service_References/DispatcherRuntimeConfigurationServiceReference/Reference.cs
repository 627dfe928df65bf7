namespace TELTATRA.Notifier.Mobile.Business.DispatcherRuntimeConfigurationServiceReference {
    /// <summary>
    /// Class providing access to IDispatcherConfiguration
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DispatcherConfigurationClient : System.ServiceModel.ClientBase<IDispatcherConfiguration>, IDispatcherConfiguration {

        public DispatcherConfigurationClient() {
        }
        
        public DispatcherConfigurationClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DispatcherConfigurationClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DispatcherConfigurationClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DispatcherConfigurationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public void ScheduleUpdated(System.Guid scheduleId) {
            base.Channel.ScheduleUpdated(scheduleId);
        }
        
        public System.Threading.Tasks.Task ScheduleUpdatedAsync(System.Guid scheduleId) {
            return base.Channel.ScheduleUpdatedAsync(scheduleId);
        }
        
        public void ConnectionUpdated(string connectionId, string connectionType) {
            base.Channel.ConnectionUpdated(connectionId, connectionType);
        }
        
        public System.Threading.Tasks.Task ConnectionUpdatedAsync(string connectionId, string connectionType) {
            return base.Channel.ConnectionUpdatedAsync(connectionId, connectionType);
        }
        
        public void NotificationPolicyAddedOrUpdated(System.Guid notificationPolicyId) {
            base.Channel.NotificationPolicyAddedOrUpdated(notificationPolicyId);
        }
        
        public System.Threading.Tasks.Task NotificationPolicyAddedOrUpdatedAsync(System.Guid notificationPolicyId) {
            return base.Channel.NotificationPolicyAddedOrUpdatedAsync(notificationPolicyId);
        }
        
        public void NotificationPolicyRemoved(System.Guid notificationPolicyId) {
            base.Channel.NotificationPolicyRemoved(notificationPolicyId);
        }
        
        public System.Threading.Tasks.Task NotificationPolicyRemovedAsync(System.Guid notificationPolicyId) {
            return base.Channel.NotificationPolicyRemovedAsync(notificationPolicyId);
        }
        
        public void BasicTacticAddedOrUpdated(System.Guid basicTacticId) {
            base.Channel.BasicTacticAddedOrUpdated(basicTacticId);
        }
        
        public System.Threading.Tasks.Task BasicTacticAddedOrUpdatedAsync(System.Guid basicTacticId) {
            return base.Channel.BasicTacticAddedOrUpdatedAsync(basicTacticId);
        }
        
        public void BasicTacticRemoved(System.Guid basicTacticId) {
            base.Channel.BasicTacticRemoved(basicTacticId);
        }
        
        public System.Threading.Tasks.Task BasicTacticRemovedAsync(System.Guid basicTacticId) {
            return base.Channel.BasicTacticRemovedAsync(basicTacticId);
        }
        
        public void TacticAddedOrUpdated(System.Guid tacticId) {
            base.Channel.TacticAddedOrUpdated(tacticId);
        }
        
        public System.Threading.Tasks.Task TacticAddedOrUpdatedAsync(System.Guid tacticId) {
            return base.Channel.TacticAddedOrUpdatedAsync(tacticId);
        }
        
        public void TacticRemoved(System.Guid tacticId) {
            base.Channel.TacticRemoved(tacticId);
        }
        
        public System.Threading.Tasks.Task TacticRemovedAsync(System.Guid tacticId) {
            return base.Channel.TacticRemovedAsync(tacticId);
        }
    }
}
