/*
 * Handles alarm acknowledgement requests arriving over WCF. A request is refused with a message if
 * the license lacks the acknowledgement feature, or with a logged warning while this node is in
 * standby. Otherwise it goes to the source runtime proxy selected by the alarm's source type. The
 * outcome is recorded through the dispatcher logger. Exception type prefixes are then stripped
 * from any error text before the result goes back to the caller.
 */
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.Licensing;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.Resources;
using TELTATRA.BusinessCore.WCF;
using TELTATRA.Dispatcher.Business.Licensing;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.Proxies;
using ModuleInfo = TELTATRA.Dispatcher.Business.ModuleInfo;

namespace TELTATRA.Dispatcher.Runtime
{
    public class AlarmAction : IAlarmAction
    {
        #region Local Services Control

        /// <summary>
        /// Created on first read of DispatcherLogger if nothing was assigned, so every path in
        /// RequestAck has a logger without any set-up call.
        /// </summary>
        private IDispatcherLogger _dispatcherLogger;

        public IDispatcherLogger DispatcherLogger
        {
            get => _dispatcherLogger ?? (_dispatcherLogger = new DispatcherLogger());
            set => _dispatcherLogger = value;
        }

        private ISourceRuntimeProxy _sourceRuntimeProxy;

        /// <summary>
        /// Created lazily the same way; assigning through the setter replaces the proxy used for
        /// every later RequestAck.
        /// </summary>
        public ISourceRuntimeProxy SourceRuntimeProxy
        {
            get => _sourceRuntimeProxy ?? (_sourceRuntimeProxy = new SourceRuntimeProxy());
            set => _sourceRuntimeProxy = value;
        }

        public async Task<GenericResult> RequestAck(AckRequestData ackRequestData)
        {
            Logger.LogTrace(ConfigurationKeys.System);
            // The license check comes before the standby check, so an unlicensed request is
            // refused without an ack log entry and never reaches the proxy.
            if (!TELTATRA.Dispatcher.Business.Licensing.License.Instance.CanAckAlarms)
            {
                // The text is chosen in order: IsGELicenseType, then IsWonderwareLicenseType, else
                // the generic LicenseNotificationStrings. Each names the alarm acknowledgement
                // feature and this module type.
                var message =
                    TELTATRA.Dispatcher.Business.Licensing.License.Instance.IsGELicenseType
                        ? GELicenseNotificationStrings.ModuleFeatureNotLicensed(ModuleInfo.ModuleType,
                            StringResources.Feature_AlarmAcknowledgement)
                        : TELTATRA.Dispatcher.Business.Licensing.License.Instance.IsWonderwareLicenseType
                            ? WonderwareLicenseStrings.ModuleFeatureNotLicensed(ModuleInfo.ModuleType,
                                StringResources.Feature_AlarmAcknowledgement)
                            : LicenseNotificationStrings.ModuleFeatureNotLicensed(ModuleInfo.ModuleType,
                                StringResources.Feature_AlarmAcknowledgement);
                return new GenericResult(message);
            }

            // A standby node logs the refusal as a warning with the actor and comment, but returns
            // a different string to the caller than the one it logs.
            if (!StandbyStateManager.Singleton.IsActive)
            {
                DispatcherLogger.LogAckEvent(LogType.Warning, ackRequestData.AlarmId, ackRequestData.Actor, DispatcherStringResources.Error_AckRequestReceivedInStandby, ackRequestData.Comment);
                return new GenericResult(DispatcherStringResources.Error_AckRequestNotAllowedInStandby);
            }

            // The alarm's SourceType tells the proxy which source runtime should carry out the
            // acknowledgement.
            var result = await SourceRuntimeProxy.RequestAck(ackRequestData, ackRequestData.AlarmId.SourceType);

            // Three outcomes are logged. Success is logged as Success. A failure with error text
            // is logged as ErrorMsg. A failure with null or empty error text is logged as Warning,
            // which is the only case the final else can reach.
            if (result.Succeeded)
            {
                DispatcherLogger.LogAckEvent(LogType.Success, ackRequestData.AlarmId, ackRequestData.Actor, null, ackRequestData.Comment);
            }
            else if (!result.Succeeded && !string.IsNullOrEmpty(result.Error))
            {
                DispatcherLogger.LogAckEvent(LogType.ErrorMsg, ackRequestData.AlarmId, ackRequestData.Actor, result.Error, ackRequestData.Comment);
            }
            else
            {
                DispatcherLogger.LogAckEvent(LogType.Warning, ackRequestData.AlarmId, ackRequestData.Actor, result.Error, ackRequestData.Comment);
            }

            // The cleanup runs after logging, so the log keeps the full error text while the
            // caller receives the text with these exception prefixes removed by the Remove
            // extension.
            if (!result.Succeeded && !string.IsNullOrEmpty(result.Error))
            {
                if (result.Error.Contains("System.ArgumentException"))
                {
                    result.Error = result.Error.Remove("System.ArgumentException:");
                }
                if (result.Error.Contains("System.Exception"))
                {
                    result.Error = result.Error.Remove("System.Exception:");
                }
            }

            return result;
        }

        public async Task<GenericResult> Shelve(ShelveRequestData requestData)
        {
            return await Task.FromResult(new GenericResult("Not Implemented yet."));
        }

        public async Task<GenericResult> Unshelve(ShelveRequestData requestData)
        {
            return await Task.FromResult(new GenericResult("Not Implemented yet."));
        }

        public async Task<GenericResult> ShelveGroup(ShelveGroupRequestData requestData)
        {
            return await Task.FromResult(new GenericResult("Not Implemented yet."));
        }

        public async Task<GenericResult> UnshelveGroup(ShelveGroupRequestData requestData)
        {
            return await Task.FromResult(new GenericResult("Not Implemented yet."));
        }
        #endregion
    }
}
