namespace TELTATRA.Dispatcher.Runtime.NotifierRuntime {
    using System;

    using System.Threading.Tasks;
    using System.ServiceModel;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class NotifierRuntimeClient : System.ServiceModel.ClientBase<INotifierRuntime>, IDisposable, INotifierRuntime {
        void IDisposable.Dispose()
        {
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

        public NotifierRuntimeClient() {
        }
        
        public NotifierRuntimeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public NotifierRuntimeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NotifierRuntimeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NotifierRuntimeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        #region NotifierRuntime
        
        public void PerformNotification(System.Guid connectionId, TELTATRA.BusinessCore.MessageData.NotificationEvent eventData) {
            base.Channel.PerformNotification(connectionId, eventData);
        }
        
        public System.Threading.Tasks.Task PerformNotificationAsync(System.Guid connectionId, TELTATRA.BusinessCore.MessageData.NotificationEvent eventData) {
            return base.Channel.PerformNotificationAsync(connectionId, eventData);
        }
        
        public void ExpireAlarm(TELTATRA.BusinessCore.MessageData.UniqueAlarmId alarmId) {
            base.Channel.ExpireAlarm(alarmId);
        }
        
        public System.Threading.Tasks.Task ExpireAlarmAsync(TELTATRA.BusinessCore.MessageData.UniqueAlarmId alarmId) {
            return base.Channel.ExpireAlarmAsync(alarmId);
        }
        
        public void InvalidateAlarm(TELTATRA.BusinessCore.MessageData.UniqueAlarmId alarmId) {
            base.Channel.InvalidateAlarm(alarmId);
        }
        
        public System.Threading.Tasks.Task InvalidateAlarmAsync(TELTATRA.BusinessCore.MessageData.UniqueAlarmId alarmId) {
            return base.Channel.InvalidateAlarmAsync(alarmId);
        }
        
        public void PushReport(string reportEventId, System.Guid connectionId, TELTATRA.BusinessCore.MessageData.Reporting.Report report) {
            base.Channel.PushReport(reportEventId, connectionId, report);
        }
        
        public System.Threading.Tasks.Task PushReportAsync(string reportEventId, System.Guid connectionId, TELTATRA.BusinessCore.MessageData.Reporting.Report report) {
            return base.Channel.PushReportAsync(reportEventId, connectionId, report);
        }
        
        public void DeliverPulledReport(string requestId, TELTATRA.BusinessCore.MessageData.Reporting.Report report) {
            base.Channel.DeliverPulledReport(requestId, report);
        }
        
        public System.Threading.Tasks.Task DeliverPulledReportAsync(string requestId, TELTATRA.BusinessCore.MessageData.Reporting.Report report) {
            return base.Channel.DeliverPulledReportAsync(requestId, report);
        }
        
        public void DeliverRequestedAlarms(string requestId, TELTATRA.BusinessCore.MessageData.AlarmEvent[] events) {
            base.Channel.DeliverRequestedAlarms(requestId, events);
        }
        
        public System.Threading.Tasks.Task DeliverRequestedAlarmsAsync(string requestId, TELTATRA.BusinessCore.MessageData.AlarmEvent[] events) {
            return base.Channel.DeliverRequestedAlarmsAsync(requestId, events);
        }
        
        public void DeliverEmptyAlarmRequest(string requestId, string description) {
            base.Channel.DeliverEmptyAlarmRequest(requestId, description);
        }
        
        public System.Threading.Tasks.Task DeliverEmptyAlarmRequestAsync(string requestId, string description) {
            return base.Channel.DeliverEmptyAlarmRequestAsync(requestId, description);
        }
        
        public void MarkAlarmRequestCompleted(string requestId) {
            base.Channel.MarkAlarmRequestCompleted(requestId);
        }
        
        public System.Threading.Tasks.Task MarkAlarmRequestCompletedAsync(string requestId) {
            return base.Channel.MarkAlarmRequestCompletedAsync(requestId);
        }
        #endregion
    }
}
