using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace TELTATRA.Dispatcher.Runtime.SourceRuntime
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class SourceRuntimeClient : ClientBase<ISourceRuntime>, ISourceRuntime, IDisposable
    {

        public SourceRuntimeClient()
        {
        }

        public SourceRuntimeClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
        {
        }

        public SourceRuntimeClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public SourceRuntimeClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public SourceRuntimeClient(Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        {
        }

        public BusinessCore.MessageData.GenericResult RequestAck(BusinessCore.MessageData.AckRequestData ackRequestData)
        {
            return base.Channel.RequestAck(ackRequestData);
        }

        public Task<BusinessCore.MessageData.GenericResult> RequestAckAsync(BusinessCore.MessageData.AckRequestData ackRequestData)
        {
            return base.Channel.RequestAckAsync(ackRequestData);
        }

        public BusinessCore.MessageData.GenericResult Shelve(BusinessCore.MessageData.ShelveRequestData requestData)
        {
            return base.Channel.Shelve(requestData);
        }

        public Task<BusinessCore.MessageData.GenericResult> ShelveAsync(BusinessCore.MessageData.ShelveRequestData requestData)
        {
            return base.Channel.ShelveAsync(requestData);
        }

        public BusinessCore.MessageData.GenericResult Unshelve(BusinessCore.MessageData.ShelveRequestData requestData)
        {
            return base.Channel.Unshelve(requestData);
        }

        public Task<BusinessCore.MessageData.GenericResult> UnshelveAsync(BusinessCore.MessageData.ShelveRequestData requestData)
        {
            return base.Channel.UnshelveAsync(requestData);
        }

        public BusinessCore.MessageData.GenericResult ShelveGroup(BusinessCore.MessageData.ShelveGroupRequestData requestData)
        {
            return base.Channel.ShelveGroup(requestData);
        }

        public Task<BusinessCore.MessageData.GenericResult> ShelveGroupAsync(BusinessCore.MessageData.ShelveGroupRequestData requestData)
        {
            return base.Channel.ShelveGroupAsync(requestData);
        }

        public BusinessCore.MessageData.GenericResult UnshelveGroup(BusinessCore.MessageData.ShelveGroupRequestData requestData)
        {
            return base.Channel.UnshelveGroup(requestData);
        }

        public Task<BusinessCore.MessageData.GenericResult> UnshelveGroupAsync(BusinessCore.MessageData.ShelveGroupRequestData requestData)
        {
            return base.Channel.UnshelveGroupAsync(requestData);
        }

        public void Unsubscribe(BusinessCore.MessageData.UniqueAlarmId uniqueAlarmId)
        {
            base.Channel.Unsubscribe(uniqueAlarmId);
        }

        public Task UnsubscribeAsync(BusinessCore.MessageData.UniqueAlarmId uniqueAlarmId)
        {
            return base.Channel.UnsubscribeAsync(uniqueAlarmId);
        }

        public void RequestReportItems(string requestId, BusinessCore.MessageData.Reporting.ReportItemKey[] items)
        {
            base.Channel.RequestReportItems(requestId, items);
        }

        public Task RequestReportItemsAsync(string requestId, BusinessCore.MessageData.Reporting.ReportItemKey[] items)
        {
            return base.Channel.RequestReportItemsAsync(requestId, items);
        }

        public void RequestAlarms(string requestId, string connectionType, string state, int severity)
        {
            Channel.RequestAlarms(requestId, connectionType, state, severity);
        }

        public Task RequestAlarmsAsync(string requestId, string connectionType, string state, int severity)
        {
            return Channel.RequestAlarmsAsync(requestId, connectionType, state, severity);
        }

        public void RequestAlarmsWithClass(string requestId, string connectionType, string state, int severity, Guid[] classes)
        {
            Channel.RequestAlarmsWithClass(requestId, connectionType, state, severity, classes);
        }

        public Task RequestAlarmsWithClassAsync(string requestId, string connectionType, string state, int severity, Guid[] classes)
        {
            return Channel.RequestAlarmsWithClassAsync(requestId, connectionType, state, severity, classes);
        }

        void IDisposable.Dispose()
        {
            Dispose();
            GC.SuppressFinalize(this);
        }

        protected void Dispose()
        {
            if (State == CommunicationState.Faulted)
            {
                BusinessCore.Helpers.Logger.Log(BusinessCore.Enumerations.LogType.Warning, BusinessCore.Enumerations.LogCategory.EventMessage, GetType().FullName + " is being disposed of in the faulted state");
                Abort();
            }
            else
            {
                try
                {
                    Close();
                }
                catch (Exception ex)
                {
                    BusinessCore.Helpers.Logger.LogException(ex, BusinessCore.Enumerations.ErrorCategory.ApplicationError);
                    Abort();
                }
            }
        }
    }
}
