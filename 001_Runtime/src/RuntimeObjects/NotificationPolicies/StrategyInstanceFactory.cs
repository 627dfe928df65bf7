/*
 * Creates a StrategyInstance for an alarm event from a cached notification policy. When the
 * requested policy is missing or empty, it falls back to the default notify-all-contacts policy. A
 * policy that still fails validation after that step raises ArgumentException instead of producing
 * an instance.
 */
using System;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.NotificationPolicy;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.Cache;


namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies
{
    public class StrategyInstanceFactory : IStrategyInstanceFactory
    {
        private ILogger _logger;

        public ILogger Logger
        {
            // Creates a RuntimeLogger on the first read if none was assigned; the getter is
            // protected, so outside code can only set it.
            protected get { return _logger ?? (_logger = new RuntimeLogger()); }
            set { _logger = value; }
        }

        /// <summary>
        /// The logger parameter is handed to the new StrategyInstance, while the fallback warning
        /// goes through the Logger property.
        /// </summary>
        public StrategyInstance CreateNotificationPolicy(Guid notificationPolicyId, AlarmEvent eventData, IDispatcherLogger logger)
        {
            var notificationPolicy = NotificationPolicyCache.Singleton.GetItem(notificationPolicyId);
            // Fallback happens only for a null or empty policy; a non-empty but invalid one is not
            // replaced and goes straight to the validity check below.
            if (notificationPolicy == null || notificationPolicy.IsEmpty)
            {
                Logger.Log(LogType.Warning, DispatcherLogEntryDisplayIds.UserDefinedEvent, string.Format("Could not load Tactic with ID [{0}].  Attempting to load Default Tactic.", notificationPolicyId));
                notificationPolicy = NotificationPolicyCache.Singleton.GetItem(DefaultNotificationPolicyId);
            }

            if (!IsValid(notificationPolicy))
            {
                throw new ArgumentException(string.Format(DispatcherStringResources.Error_StrategyOrDefaultCouldNotBeLoaded, notificationPolicyId), DispatcherStringResources.FriendlyName_value);
            }

            var strategyInfo = new NotificationPolicyInfo(notificationPolicy);

            return new StrategyInstance(eventData, strategyInfo, logger);
        }

        /// <summary>
        /// Needs a non-null policy with its own IsValid flag set and a non-null PolicyCollection,
        /// which NotificationPolicyInfo calls ToList on.
        /// </summary>
        bool IsValid(IStrategy notificationPolicy)
        {
            return notificationPolicy != null && notificationPolicy.IsValid && notificationPolicy.PolicyCollection != null;
        }

        public Guid DefaultNotificationPolicyId { get; } = Win911Defaults.NotificationPolicyNotifyAllContacts;
    }
}
