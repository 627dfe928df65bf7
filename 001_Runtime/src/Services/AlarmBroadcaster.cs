/*
 * Service operations that let clients subscribe to, check and cancel alarm broadcasts, passing
 * each request to the broadcast manager. Both subscribe forms share one path that takes the
 * caller's callback channel from the current WCF operation context; strategy-based subscriptions
 * carry a strategy list, while alarm-update subscriptions start empty and add alarms later through
 * AddSubscriptionForAlarmId. Apart from AddSubscriptionForAlarmId, errors are logged and not
 * rethrown.
 */
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Dispatcher.Runtime.Broadcasting;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace TELTATRA.Dispatcher.Runtime.Services
{
    public class AlarmBroadcaster : IAlarmBroadcaster
    {
        #region Public Properties

        public BusinessCore.Interfaces.ILogger Logger { get; set; } = new RuntimeLogger();

        /// <summary>
        /// Defaults to the shared broadcast manager; the setter lets another implementation be
        /// supplied.
        /// </summary>
        public IBroadcastManager BroadcastManager { get; set; } = Broadcasting.BroadcastManager.Singleton;

        #endregion

        #region Public Methods

        public BusinessCore.MessageData.GenericResult Subscribe(string client, List<Guid> strategies, bool isMuteOnStandby)
        {
            return ProcessSubscribeRequest(client, strategies, isMuteOnStandby, SubscriptionType.BasedOnStrategy);
        }

        public BusinessCore.MessageData.GenericResult SubscribeForAlarmUpdate(string client, bool isMuteOnStandby)
        {
            // Starts with no strategies; alarms are added one by one via
            // AddSubscriptionForAlarmId.
            return ProcessSubscribeRequest(client, new List<Guid>(), isMuteOnStandby, SubscriptionType.BasedOnAlarmId);
        }

        public bool AddSubscriptionForAlarmId(string client, BusinessCore.MessageData.UniqueAlarmId alarmId)
        {
            Logger.LogTrace();

            // Not wrapped in try/catch, so exceptions from the manager reach the caller.
            return BroadcastManager.AddSubscriptionForAlarmId(client, alarmId);
        }

        public bool IsSubscriptionAlive(string client)
        {
            Logger.LogTrace();
            try
            {
                return BroadcastManager.IsSubscriptionAlive(client);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, BusinessCore.Enumerations.ErrorCategory.ApplicationError, $"Error verifying subscription for Client '{client}'");
            }

            // An exception while checking is reported as a dead subscription.
            return false;
        }

        public void Unsubscribe(string client)
        {
            Logger.LogTrace();

            Logger.Log(BusinessCore.Enumerations.LogType.Information, BusinessCore.Enumerations.LogCategory.EventMessage, "Unsubscribing client: " + client);

            try
            {
                BroadcastManager.Unsubscribe(client);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, BusinessCore.Enumerations.ErrorCategory.ApplicationError, $"Error unsubscribing Client '{client}'");
            }
        }

        public BusinessCore.MessageData.GenericResult TestConnection()
        {
            // Always succeeds without touching the manager, so it only shows that the service
            // answered the call.
            return new BusinessCore.MessageData.GenericResult { Succeeded = true };
        }

        private BusinessCore.MessageData.GenericResult ProcessSubscribeRequest(string client, List<Guid> strategies, bool isMuteOnStandby, SubscriptionType subscriptionType)
        {
            Logger.LogTrace();

            Logger.Log(BusinessCore.Enumerations.LogType.Information, BusinessCore.Enumerations.LogCategory.EventMessage, "Subscribing client: " + client);

            try
            {
                // Gets the duplex channel of the calling client; outside a WCF operation Current
                // is null, and the catch below turns that into a failed result.
                var callback = OperationContext.Current.GetCallbackChannel<IAlarmSubscriberCallback>();
                return BroadcastManager.Subscribe(client, strategies, isMuteOnStandby, callback, subscriptionType);

            }
            catch (Exception ex)
            {
                string errMsg = $"Unable to subscribe Client '{client}', " + ex.Message;
                Logger.LogException(ex, BusinessCore.Enumerations.ErrorCategory.ApplicationError, errMsg);
                // The failed result carries the client name and the exception message.
                return new BusinessCore.MessageData.GenericResult(errMsg);
            }
        }

        #endregion
    }
}
