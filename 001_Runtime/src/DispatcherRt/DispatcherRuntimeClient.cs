namespace TELTATRA.Dispatcher.Runtime.DispatcherRt {
    using System;

    using System.Threading.Tasks;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DispatcherRuntimeClient : System.ServiceModel.ClientBase<IDispatcherRuntime>, IDisposable, IDispatcherRuntime {
        void IDisposable.Dispose() {
            this.Dispose();
            GC.SuppressFinalize(this);
        }

        protected void Dispose()
        {
            if (this.State == System.ServiceModel.CommunicationState.Faulted)
            {
                TELTATRA.BusinessCore.Helpers.Logger.Log(TELTATRA.BusinessCore.Enumerations.LogType.Error, 0, this.GetType().FullName + " is being disposed of in the faulted state");

                this.Abort();
            }
            else
            {
                try
                {
                    this.Close();
                }
                catch (Exception ex)
                {
                    TELTATRA.BusinessCore.Helpers.Logger.LogException(ex, 0);

                    this.Abort();
                }
            }
        }

        public DispatcherRuntimeClient() {
        }
        
        public DispatcherRuntimeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DispatcherRuntimeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DispatcherRuntimeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DispatcherRuntimeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        #region DispatcherRuntime

        public TELTATRA.BusinessCore.MessageData.GenericResult RequestAck(TELTATRA.BusinessCore.MessageData.AckRequestData ackRequestData) {
            return base.Channel.RequestAck(ackRequestData);
        }
        
        public System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> RequestAckAsync(TELTATRA.BusinessCore.MessageData.AckRequestData ackRequestData) {
            return base.Channel.RequestAckAsync(ackRequestData);
        }
        
        public void ExpireAlarm(TELTATRA.BusinessCore.MessageData.UniqueAlarmId alarmId) {
            base.Channel.ExpireAlarm(alarmId);
        }
        
        public System.Threading.Tasks.Task ExpireAlarmAsync(TELTATRA.BusinessCore.MessageData.UniqueAlarmId alarmId) {
            return base.Channel.ExpireAlarmAsync(alarmId);
        }
        
        public void DispatchEvent(System.Guid strategyId, string alarmEventId, TELTATRA.BusinessCore.MessageData.AlarmEvent alarmEventData) {
            base.Channel.DispatchEvent(strategyId, alarmEventId, alarmEventData);
        }
        
        public System.Threading.Tasks.Task DispatchEventAsync(System.Guid strategyId, string alarmEventId, TELTATRA.BusinessCore.MessageData.AlarmEvent alarmEventData) {
            return base.Channel.DispatchEventAsync(strategyId, alarmEventId, alarmEventData);
        }

        public void InformNotificationResult(string notificationEventId, TELTATRA.BusinessCore.MessageData.GenericResult result)
        {
            base.Channel.InformNotificationResult(notificationEventId, result);
        }
        
        public System.Threading.Tasks.Task InformNotificationResultAsync(string notificationEventId, TELTATRA.BusinessCore.MessageData.GenericResult result) {
            return base.Channel.InformNotificationResultAsync(notificationEventId, result);
        }
        
        public void InformNotificationRequested(string notificationEventId) {
            base.Channel.InformNotificationRequested(notificationEventId);
        }
        
        public System.Threading.Tasks.Task InformNotificationRequestedAsync(string notificationEventId) {
            return base.Channel.InformNotificationRequestedAsync(notificationEventId);
        }
        
        public void InvalidateEvent(TELTATRA.BusinessCore.MessageData.UniqueAlarmId id) {
            base.Channel.InvalidateEvent(id);
        }
        
        public System.Threading.Tasks.Task InvalidateEventAsync(TELTATRA.BusinessCore.MessageData.UniqueAlarmId id) {
            return base.Channel.InvalidateEventAsync(id);
        }
        
        public void InvalidateAllEvents(string sourceType, string subSystem, string linkName) {
            base.Channel.InvalidateAllEvents(sourceType, subSystem, linkName);
        }
        
        public System.Threading.Tasks.Task InvalidateAllEventsAsync(string sourceType, string subSystem, string linkName) {
            return base.Channel.InvalidateAllEventsAsync(sourceType, subSystem, linkName);
        }
        
        public void SubscribeRenotifications(System.Guid connectionId, string connectionType, TELTATRA.BusinessCore.MessageData.UniqueAlarmId alarmId) {
            base.Channel.SubscribeRenotifications(connectionId, connectionType, alarmId);
        }
        
        public System.Threading.Tasks.Task SubscribeRenotificationsAsync(System.Guid connectionId, string connectionType, TELTATRA.BusinessCore.MessageData.UniqueAlarmId alarmId) {
            return base.Channel.SubscribeRenotificationsAsync(connectionId, connectionType, alarmId);
        }

        public void SubscribeMultipleRenotifications(System.Guid connectionId, string connectionType, TELTATRA.BusinessCore.MessageData.UniqueAlarmId[] alarmIds)
        {
            base.Channel.SubscribeMultipleRenotifications(connectionId, connectionType, alarmIds);
        }

        public System.Threading.Tasks.Task SubscribeMultipleRenotificationsAsync(System.Guid connectionId, string connectionType, TELTATRA.BusinessCore.MessageData.UniqueAlarmId[] alarmIds)
        {
            return base.Channel.SubscribeMultipleRenotificationsAsync(connectionId, connectionType, alarmIds);
        }
        public void InformReportPushRequested(string reportEventId)
        {
            base.Channel.InformReportPushRequested(reportEventId);
        }

        public System.Threading.Tasks.Task InformReportPushRequestedAsync(string reportEventId)
        {
            return base.Channel.InformReportPushRequestedAsync(reportEventId);
        }
        
        public void InformReportPushResult(string reportEventId, TELTATRA.BusinessCore.MessageData.GenericResult result) {
            base.Channel.InformReportPushResult(reportEventId, result);
        }
        
        public System.Threading.Tasks.Task InformReportPushResultAsync(string reportEventId, TELTATRA.BusinessCore.MessageData.GenericResult result) {
            return base.Channel.InformReportPushResultAsync(reportEventId, result);
        }
        #endregion
    }
}
