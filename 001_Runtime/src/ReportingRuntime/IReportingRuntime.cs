namespace TELTATRA.Dispatcher.Runtime.ReportingRuntime {
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using TELTATRA.BusinessCore.MessageData;
    using AlarmItem = TELTATRA.BusinessCore.MessageData.Reporting.AlarmItem;
    using DataItem = TELTATRA.BusinessCore.MessageData.Reporting.DataItem;

    /// <summary>
    /// Service contract of the reporting runtime.
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces", ConfigurationName = "ReportingRuntime.IReportingRuntime")]
    public interface IReportingRuntime {

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PushReport", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PushReportResponse")]
        void PushReport(string reportEventId, Guid reportId, Guid connectionId, string connectionType);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PushReport", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PushReportResponse")]
        Task PushReportAsync(string reportEventId, Guid reportId, Guid connectionId, string connectionType);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/InformReportPushResult", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/InformReportPushResultResponse")]
        void InformReportPushResult(string reportEventId, GenericResult result);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/InformReportPushResult", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/InformReportPushResultResponse")]
        Task InformReportPushResultAsync(string reportEventId, GenericResult result);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportByName", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportByNameResponse")]
        void PullReportByName(string reportName, string requestId, string connectionType);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportByName", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportByNameResponse")]
        Task PullReportByNameAsync(string reportName, string requestId, string connectionType);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportByNumber", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportByNumberResponse")]
        void PullReportByNumber(int reportNumber, string requestId, string connectionType);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportByNumber", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportByNumberResponse")]
        Task PullReportByNumberAsync(int reportNumber, string requestId, string connectionType);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportItemsByName", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportItemsByNameResponse")]
        void PullReportItemsByName(string reportName, string requestId, string connectionType, int[] reportItems);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportItemsByName", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportItemsByNameResponse")]
        Task PullReportItemsByNameAsync(string reportName, string requestId, string connectionType, int[] reportItems);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportItemsByNumber", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportItemsByNumberResponse")]
        void PullReportItemsByNumber(int reportNumber, string requestId, string connectionType, int[] reportItems);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportItemsByNumber", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/PullReportItemsByNumberResponse")]
        Task PullReportItemsByNumberAsync(int reportNumber, string requestId, string connectionType, int[] reportItems);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverReportDataItems", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverReportDataItemsResponse")]
        void DeliverReportDataItems(string requestId, DataItem[] items);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverReportDataItems", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverReportDataItemsResponse")]
        Task DeliverReportDataItemsAsync(string requestId, DataItem[] items);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverReportAlarmItems", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverReportAlarmItemsResponse")]
        void DeliverReportAlarmItems(string requestId, AlarmItem[] items);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverReportAlarmItems", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverReportAlarmItemsResponse")]
        Task DeliverReportAlarmItemsAsync(string requestId, AlarmItem[] items);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarms", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsResponse")]
        void RequestAlarms(string requestId, string connectionType, string state, int severity);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarms", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsResponse")]
        Task RequestAlarmsAsync(string requestId, string connectionType, string state, int severity);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsWithLabel", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsWithLabelResponse")]
        void RequestAlarmsWithLabel(string requestId, string connectionType, string state, int severity, string[] labelNames);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsWithLabel", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsWithLabelResponse")]
        Task RequestAlarmsWithLabelAsync(string requestId, string connectionType, string state, int severity, string[] labelNames);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsWithLabelIds", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsWithLabelIdsResponse")]
        void RequestAlarmsWithLabelIds(string requestId, string connectionType, string state, int severity, Guid[] labelIds);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsWithLabelIds", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/RequestAlarmsWithLabelIdsResponse")]
        Task RequestAlarmsWithLabelIdsAsync(string requestId, string connectionType, string state, int severity, Guid[] labelIds);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverAlarmRequest", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverAlarmRequestResponse")]
        void DeliverAlarmRequest(string requestId, string connectionType, AlarmEvent[] events, bool isFinalResult);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverAlarmRequest", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverAlarmRequestResponse")]
        Task DeliverAlarmRequestAsync(string requestId, string connectionType, AlarmEvent[] events, bool isFinalResult);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverEmptyAlarmRequest", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverEmptyAlarmRequestResponse")]
        void DeliverEmptyAlarmRequest(string requestId, string connectionType, string description);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverEmptyAlarmRequest", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IReportingRuntime/DeliverEmptyAlarmRequestResponse")]
        Task DeliverEmptyAlarmRequestAsync(string requestId, string connectionType, string description);
    }
}
