using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.Interfaces
{
    /// <summary>
    /// Every module answers what it is.
    /// </summary>
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces")]
    public interface IModuleInfo
    {
        [OperationContract]
        ModuleInfo GetModuleInfo();
    }

    /// <summary>
    /// A module's state: what it is and whether it runs.
    /// </summary>
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces")]
    public interface IModuleState : IModuleInfo
    {
        [OperationContract]
        bool IsRunning();
    }

    /// <summary>
    /// The Dispatcher's intake of alarm events from the source modules.
    /// </summary>
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces")]
    public interface IEventSink
    {
        [OperationContract]
        void DispatchEvent(Guid strategyId, AlarmEvent alarmEventData);

        [OperationContract]
        void ExpireAlarm(UniqueAlarmId alarmId);

        [OperationContract]
        void InvalidateAllEvents(string sourceType, string subSystem, string minorSystem);

        [OperationContract]
        void InvalidateEvent(UniqueAlarmId alarmId);
    }

    /// <summary>
    /// Acknowledgement and shelving of alarms, served by the Dispatcher for users and by the source modules for the Dispatcher.
    /// </summary>
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces")]
    public interface IAlarmAction
    {
        [OperationContract]
        Task<GenericResult> RequestAck(AckRequestData ackRequestData);

        [OperationContract]
        Task<GenericResult> Shelve(ShelveRequestData requestData);

        [OperationContract]
        Task<GenericResult> Unshelve(ShelveRequestData requestData);

        [OperationContract]
        Task<GenericResult> ShelveGroup(ShelveGroupRequestData requestData);

        [OperationContract]
        Task<GenericResult> UnshelveGroup(ShelveGroupRequestData requestData);
    }

    /// <summary>
    /// The Dispatcher runtime as the notifier and reporting modules and the peer Dispatchers call it.
    /// </summary>
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces")]
    public interface IDispatcherRuntime
    {
        [OperationContract]
        void InformNotificationResult(string notificationEventId, NotificationResult result);

        [OperationContract]
        void InformNotificationRequested(string notificationEventId);

        [OperationContract]
        void SubscribeRenotifications(Guid connectionId, string connectionType, UniqueAlarmId alarmId);

        [OperationContract]
        void SubscribeMultipleRenotifications(Guid connectionId, string connectionType, List<UniqueAlarmId> alarmIds);

        [OperationContract]
        void InformReportPushRequested(string reportEventId);

        [OperationContract]
        void InformReportPushResult(string reportEventId, NotificationResult result);

        [OperationContract]
        void SubscribeUpdates(Guid connectionId, string connectionType, UniqueAlarmId alarmId);

        [OperationContract]
        void SubscribeMultipleUpdates(Guid connectionId, string connectionType, List<UniqueAlarmId> alarmIds);
    }

    /// <summary>
    /// Runtime information of a module.
    /// </summary>
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces")]
    public interface IRuntimeInfo
    {
        /// <summary>
        /// Reads the other modules' endpoints again.
        /// </summary>
        [OperationContract]
        Task RefreshServiceCache();
    }

    /// <summary>
    /// Client of <see cref="IModuleInfo"/>.
    /// </summary>
    public class ModuleInfoClient : ClientBase<IModuleInfo>, IModuleInfo
    {
        public ModuleInfoClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public ModuleInfo GetModuleInfo() => Channel.GetModuleInfo();
    }
}
