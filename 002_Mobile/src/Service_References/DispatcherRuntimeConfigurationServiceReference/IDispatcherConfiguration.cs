namespace TELTATRA.Notifier.Mobile.Business.DispatcherRuntimeConfigurationServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="TELTATRA.Dispatcher.Runtime", ConfigurationName="DispatcherRuntimeConfigurationServiceReference.IDispatcherConfiguration")]
    public interface IDispatcherConfiguration {
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/ScheduleUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/ScheduleUpdatedResponse")]
        void ScheduleUpdated(System.Guid scheduleId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/ScheduleUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/ScheduleUpdatedResponse")]
        System.Threading.Tasks.Task ScheduleUpdatedAsync(System.Guid scheduleId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/ConnectionUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/ConnectionUpdatedResponse")]
        void ConnectionUpdated(string connectionId, string connectionType);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/ConnectionUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/ConnectionUpdatedResponse")]
        System.Threading.Tasks.Task ConnectionUpdatedAsync(string connectionId, string connectionType);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/NotificationPolicyAddedOrUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/NotificationPolicyAddedOrUpdatedResp" +
            "onse")]
        void NotificationPolicyAddedOrUpdated(System.Guid notificationPolicyId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/NotificationPolicyAddedOrUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/NotificationPolicyAddedOrUpdatedResp" +
            "onse")]
        System.Threading.Tasks.Task NotificationPolicyAddedOrUpdatedAsync(System.Guid notificationPolicyId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/NotificationPolicyRemoved", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/NotificationPolicyRemovedResponse")]
        void NotificationPolicyRemoved(System.Guid notificationPolicyId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/NotificationPolicyRemoved", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/NotificationPolicyRemovedResponse")]
        System.Threading.Tasks.Task NotificationPolicyRemovedAsync(System.Guid notificationPolicyId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/BasicTacticAddedOrUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/BasicTacticAddedOrUpdatedResponse")]
        void BasicTacticAddedOrUpdated(System.Guid basicTacticId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/BasicTacticAddedOrUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/BasicTacticAddedOrUpdatedResponse")]
        System.Threading.Tasks.Task BasicTacticAddedOrUpdatedAsync(System.Guid basicTacticId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/BasicTacticRemoved", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/BasicTacticRemovedResponse")]
        void BasicTacticRemoved(System.Guid basicTacticId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/BasicTacticRemoved", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/BasicTacticRemovedResponse")]
        System.Threading.Tasks.Task BasicTacticRemovedAsync(System.Guid basicTacticId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/TacticAddedOrUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/TacticAddedOrUpdatedResponse")]
        void TacticAddedOrUpdated(System.Guid tacticId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/TacticAddedOrUpdated", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/TacticAddedOrUpdatedResponse")]
        System.Threading.Tasks.Task TacticAddedOrUpdatedAsync(System.Guid tacticId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/TacticRemoved", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/TacticRemovedResponse")]
        void TacticRemoved(System.Guid tacticId);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/TacticRemoved", ReplyAction="TELTATRA.Dispatcher.Runtime/IDispatcherConfiguration/TacticRemovedResponse")]
        System.Threading.Tasks.Task TacticRemovedAsync(System.Guid tacticId);
    }
}
