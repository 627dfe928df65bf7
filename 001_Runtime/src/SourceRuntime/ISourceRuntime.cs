namespace TELTATRA.Dispatcher.Runtime.SourceRuntime {
    /// <summary>
    /// The API which source runtime provides to Dispatcher Runtime
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="TELTATRA.BusinessCore.Interfaces", ConfigurationName="SourceRuntime.ISourceRuntime")]
    public interface ISourceRuntime {
        /// <summary>
        /// Requests acknowledgement or accepts an ack message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/RequestAck", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/RequestAckResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(TELTATRA.BusinessCore.MessageData.ShelveRequestData))]
        TELTATRA.BusinessCore.MessageData.GenericResult RequestAck(TELTATRA.BusinessCore.MessageData.AckRequestData ackRequestData);
        
        /// <summary>
        /// Requests acknowledgement or accepts an ack message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/RequestAck", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/RequestAckResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> RequestAckAsync(TELTATRA.BusinessCore.MessageData.AckRequestData ackRequestData);
        
        /// <summary>
        /// Requests shelve or accepts a shelve message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/Shelve", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/ShelveResponse")]
        TELTATRA.BusinessCore.MessageData.GenericResult Shelve(TELTATRA.BusinessCore.MessageData.ShelveRequestData requestData);
        
        /// <summary>
        /// Requests shelve or accepts a shelve message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/Shelve", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/ShelveResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> ShelveAsync(TELTATRA.BusinessCore.MessageData.ShelveRequestData requestData);
        
        /// <summary>
        /// Requests unshelve or accepts a unshelve message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/Unshelve", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/UnshelveResponse")]
        TELTATRA.BusinessCore.MessageData.GenericResult Unshelve(TELTATRA.BusinessCore.MessageData.ShelveRequestData requestData);
        
        /// <summary>
        /// Requests unshelve or accepts a unshelve message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/Unshelve", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/UnshelveResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> UnshelveAsync(TELTATRA.BusinessCore.MessageData.ShelveRequestData requestData);
        
        /// <summary>
        /// Requests shelve group or accepts a shelve group message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/ShelveGroup", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/ShelveGroupResponse")]
        TELTATRA.BusinessCore.MessageData.GenericResult ShelveGroup(TELTATRA.BusinessCore.MessageData.ShelveGroupRequestData requestData);
        
        /// <summary>
        /// Requests shelve group or accepts a shelve group message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/ShelveGroup", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/ShelveGroupResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> ShelveGroupAsync(TELTATRA.BusinessCore.MessageData.ShelveGroupRequestData requestData);
        
        /// <summary>
        /// Requests unshelve group or accepts a unshelve group message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/UnshelveGroup", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/UnshelveGroupResponse")]
        TELTATRA.BusinessCore.MessageData.GenericResult UnshelveGroup(TELTATRA.BusinessCore.MessageData.ShelveGroupRequestData requestData);
        
        /// <summary>
        /// Requests unshelve group or accepts a unshelve group message
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IAlarmAction/UnshelveGroup", ReplyAction="TELTATRA.BusinessCore.Interfaces/IAlarmAction/UnshelveGroupResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> UnshelveGroupAsync(TELTATRA.BusinessCore.MessageData.ShelveGroupRequestData requestData);
        
        /// <summary>
        /// Unsubscribe request for a specific alarm
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/Unsubscribe", ReplyAction="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/UnsubscribeResponse")]
        void Unsubscribe(TELTATRA.BusinessCore.MessageData.UniqueAlarmId uniqueAlarmId);
        
        /// <summary>
        /// Unsubscribe request for a specific alarm
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/Unsubscribe", ReplyAction="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/UnsubscribeResponse")]
        System.Threading.Tasks.Task UnsubscribeAsync(TELTATRA.BusinessCore.MessageData.UniqueAlarmId uniqueAlarmId);
        
        /// <summary>
        /// Loads the properties for specified ReportItem
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestReportItems", ReplyAction="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestReportItemsResponse")]
        void RequestReportItems(string requestId, TELTATRA.BusinessCore.MessageData.Reporting.ReportItemKey[] items);
        
        /// <summary>
        /// Loads the properties for specified ReportItem
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestReportItems", ReplyAction="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestReportItemsResponse")]
        System.Threading.Tasks.Task RequestReportItemsAsync(string requestId, TELTATRA.BusinessCore.MessageData.Reporting.ReportItemKey[] items);
        
        /// <summary>
        /// Requests all alarms that fulfill given criteria
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestAlarms", ReplyAction="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestAlarmsResponse")]
        void RequestAlarms(string requestId, string connectionType, string state, int severity);
        
        /// <summary>
        /// Requests all alarms that fulfill given criteria
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestAlarms", ReplyAction="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestAlarmsResponse")]
        System.Threading.Tasks.Task RequestAlarmsAsync(string requestId, string connectionType, string state, int severity);
        
        /// <summary>
        /// Requests all alarms that fulfill given criteria
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestAlarmsWithClass", ReplyAction="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestAlarmsWithClassResponse")]
        void RequestAlarmsWithClass(string requestId, string connectionType, string state, int severity, System.Guid[] classes);
        
        /// <summary>
        /// Requests all alarms that fulfill given criteria
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestAlarmsWithClass", ReplyAction="TELTATRA.BusinessCore.Interfaces/ISourceRuntime/RequestAlarmsWithClassResponse")]
        System.Threading.Tasks.Task RequestAlarmsWithClassAsync(string requestId, string connectionType, string state, int severity, System.Guid[] classes);
    }
}
