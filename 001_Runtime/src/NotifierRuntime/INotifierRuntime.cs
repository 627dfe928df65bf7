namespace TELTATRA.Dispatcher.Runtime.NotifierRuntime {
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using TELTATRA.BusinessCore.MessageData;
    using Report = TELTATRA.BusinessCore.MessageData.Reporting.Report;

    /// <summary>
    /// Service contract of the notifier runtime.
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces", ConfigurationName = "NotifierRuntime.INotifierRuntime")]
    public interface INotifierRuntime {

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/PerformNotification", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/PerformNotificationResponse")]
        void PerformNotification(Guid connectionId, NotificationEvent eventData);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/PerformNotification", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/PerformNotificationResponse")]
        Task PerformNotificationAsync(Guid connectionId, NotificationEvent eventData);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/ExpireAlarm", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/ExpireAlarmResponse")]
        void ExpireAlarm(UniqueAlarmId alarmId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/ExpireAlarm", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/ExpireAlarmResponse")]
        Task ExpireAlarmAsync(UniqueAlarmId alarmId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/InvalidateAlarm", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/InvalidateAlarmResponse")]
        void InvalidateAlarm(UniqueAlarmId alarmId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/InvalidateAlarm", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/InvalidateAlarmResponse")]
        Task InvalidateAlarmAsync(UniqueAlarmId alarmId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/PushReport", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/PushReportResponse")]
        void PushReport(string reportEventId, Guid connectionId, Report report);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/PushReport", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/PushReportResponse")]
        Task PushReportAsync(string reportEventId, Guid connectionId, Report report);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverPulledReport", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverPulledReportResponse")]
        void DeliverPulledReport(string requestId, Report report);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverPulledReport", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverPulledReportResponse")]
        Task DeliverPulledReportAsync(string requestId, Report report);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverRequestedAlarms", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverRequestedAlarmsResponse")]
        void DeliverRequestedAlarms(string requestId, AlarmEvent[] events);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverRequestedAlarms", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverRequestedAlarmsResponse")]
        Task DeliverRequestedAlarmsAsync(string requestId, AlarmEvent[] events);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverEmptyAlarmRequest", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverEmptyAlarmRequestResponse")]
        void DeliverEmptyAlarmRequest(string requestId, string description);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverEmptyAlarmRequest", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/DeliverEmptyAlarmRequestResponse")]
        Task DeliverEmptyAlarmRequestAsync(string requestId, string description);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/MarkAlarmRequestCompleted", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/MarkAlarmRequestCompletedResponse")]
        void MarkAlarmRequestCompleted(string requestId);

        [OperationContract(Action = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/MarkAlarmRequestCompleted", ReplyAction = "TELTATRA.BusinessCore.Interfaces/INotifierRuntime/MarkAlarmRequestCompletedResponse")]
        Task MarkAlarmRequestCompletedAsync(string requestId);
    }
}
