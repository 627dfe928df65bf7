namespace TELTATRA.Dispatcher.Runtime.DispatcherRt {
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using TELTATRA.BusinessCore.MessageData;

    /// <summary>
    /// Service contract of the dispatcher runtime.
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces", ConfigurationName = "DispatcherRt.IDispatcherRuntime")]
    public interface IDispatcherRuntime {

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IRequestAck/RequestAck", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IRequestAck/RequestAckResponse")]
        GenericResult RequestAck(AckRequestData ackRequestData);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IRequestAck/RequestAck", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IRequestAck/RequestAckResponse")]
        Task<GenericResult> RequestAckAsync(AckRequestData ackRequestData);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IExpireAlarm/ExpireAlarm", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IExpireAlarm/ExpireAlarmResponse")]
        void ExpireAlarm(UniqueAlarmId alarmId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IExpireAlarm/ExpireAlarm", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IExpireAlarm/ExpireAlarmResponse")]
        Task ExpireAlarmAsync(UniqueAlarmId alarmId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/DispatchEvent", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/DispatchEventResponse")]
        void DispatchEvent(Guid strategyId, string alarmEventId, AlarmEvent alarmEventData);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/DispatchEvent", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/DispatchEventResponse")]
        Task DispatchEventAsync(Guid strategyId, string alarmEventId, AlarmEvent alarmEventData);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformNotificationResult", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformNotificationResultResponse")]
        void InformNotificationResult(string notificationEventId, GenericResult result);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformNotificationResult", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformNotificationResultResponse")]
        Task InformNotificationResultAsync(string notificationEventId, GenericResult result);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformNotificationRequested", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformNotificationRequestedResponse")]
        void InformNotificationRequested(string notificationEventId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformNotificationRequested", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformNotificationRequestedResponse")]
        Task InformNotificationRequestedAsync(string notificationEventId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InvalidateEvent", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InvalidateEventResponse")]
        void InvalidateEvent(UniqueAlarmId id);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InvalidateEvent", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InvalidateEventResponse")]
        Task InvalidateEventAsync(UniqueAlarmId id);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InvalidateAllEvents", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InvalidateAllEventsResponse")]
        void InvalidateAllEvents(string sourceType, string subSystem, string linkName);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InvalidateAllEvents", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InvalidateAllEventsResponse")]
        Task InvalidateAllEventsAsync(string sourceType, string subSystem, string linkName);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/SubscribeRenotifications", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/SubscribeRenotificationsResponse")]
        void SubscribeRenotifications(Guid connectionId, string connectionType, UniqueAlarmId alarmId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/SubscribeRenotifications", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/SubscribeRenotificationsResponse")]
        Task SubscribeRenotificationsAsync(Guid connectionId, string connectionType, UniqueAlarmId alarmId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/SubscribeMultipleRenotifications", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/SubscribeMultipleRenotificationsResponse")]
        void SubscribeMultipleRenotifications(Guid connectionId, string connectionType, UniqueAlarmId[] alarmIds);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/SubscribeMultipleRenotifications", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/SubscribeMultipleRenotificationsResponse")]
        Task SubscribeMultipleRenotificationsAsync(Guid connectionId, string connectionType, UniqueAlarmId[] alarmIds);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformReportPushRequested", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformReportPushRequestedResponse")]
        void InformReportPushRequested(string reportEventId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformReportPushRequested", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformReportPushRequestedResponse")]
        Task InformReportPushRequestedAsync(string reportEventId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformReportPushResult", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformReportPushResultResponse")]
        void InformReportPushResult(string reportEventId, GenericResult result);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformReportPushResult", ReplyAction = "TELTATRA.BusinessCore.Interfaces/IDispatcherRuntime/InformReportPushResultResponse")]
        Task InformReportPushResultAsync(string reportEventId, GenericResult result);
    }
}
