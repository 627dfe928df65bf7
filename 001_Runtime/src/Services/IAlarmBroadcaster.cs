/*
 * Defines a duplex session contract for alarm distribution: a client opens a session through a
 * subscribe operation, the service keeps its IAlarmSubscriberCallback channel, and alarm changes
 * are pushed back through that callback until Unsubscribe closes the session.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Runtime.Broadcasting;

namespace TELTATRA.Dispatcher.Runtime.Services {

    /// <summary>
    /// SessionMode.Required plus a callback contract means only a session-capable duplex binding
    /// can host this service.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IAlarmSubscriberCallback), Namespace = "TELTATRA.Dispatcher.Runtime.Services")]
    public interface IAlarmBroadcaster {
        [OperationContract(IsInitiating = true)]
        GenericResult Subscribe(string client, List<Guid> strategies, bool isMuteOnStandby);

        [OperationContract(IsInitiating = true)]
        GenericResult SubscribeForAlarmUpdate(string client, bool isMuteOnStandby);

        [OperationContract]
        bool AddSubscriptionForAlarmId(string client, UniqueAlarmId alarmId);

        [OperationContract]
        /// <summary>
        /// Checks if a subscription exists for the client
        /// </summary>
        /// <param name="client">Identity of the client</param>
        bool IsSubscriptionAlive(string client);

        /// <summary>
        /// IsTerminating closes the session after this call, so the channel cannot be reused; being
        /// one-way, the caller gets no result or fault.
        /// </summary>
        [OperationContract(IsTerminating = true, IsOneWay = true)]
        void Unsubscribe(string client);

        [OperationContract]
        /// <summary>
        /// Test if the callback can be called
        /// </summary>
        GenericResult TestConnection();
    };


    [ServiceContract(Namespace = "TELTATRA.Dispatcher.Runtime.Services")]
    public interface IAlarmSubscriberCallback : ICommunicationObject {
        /// <summary>
        /// Every callback is one-way, so the service neither waits for the client to handle it nor
        /// receives its faults.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task ProcessNotification(Broadcast broadcast);

        [OperationContract(IsOneWay = true)]
        Task ExpireNotification(UniqueAlarmId alarmId);

        [OperationContract(IsOneWay = true)]
        Task InvalidateNotification(UniqueAlarmId alarmId);

        [OperationContract(IsOneWay = true)]
        Task InvalidateAll();

        [OperationContract(IsOneWay = true)]
        Task InvalidateSource(string name);

        [OperationContract(IsOneWay = true)]
        Task NotifyStandbyMode(bool isInStandby, List<Broadcast> broadcasts);
    }
}
