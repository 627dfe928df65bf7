/*
 * Holds a read-only copy of a notification policy's filter flags: which active or inactive,
 * acknowledged or unacknowledged event states pass, whether suppressed events are included, and
 * whether voice is used for acknowledged or inactive events. The copying constructor reads each
 * boolean once from the IStrategy, so later changes to that policy are not seen here.
 */
using TELTATRA.Dispatcher.Business;
using TELTATRA.Dispatcher.Business.NotificationPolicy;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies
{
    public class NotificationFilterCondition
    {
        /// <summary>
        /// With this constructor every flag stays false, since the setters are private and only the
        /// other constructor assigns them.
        /// </summary>
        public NotificationFilterCondition()
        {
            
        }

        public NotificationFilterCondition(IStrategy notificationPolicy)
		{
            ActiveAck = notificationPolicy.ActiveAck;
            ActiveUnack = notificationPolicy.ActiveUnack;
            InactiveAck = notificationPolicy.InactiveAck;
            InactiveUnack = notificationPolicy.InactiveUnack;
            NotifySuppressedEvents = notificationPolicy.NotifySuppressedEvents;
            NotifyVoiceForAckedEvents = notificationPolicy.NotifyVoiceForAckedEvents;
            NotifyVoiceForInactiveEvents = notificationPolicy.NotifyVoiceForInactiveEvents;
		}

        /// <summary>
        /// These four flags cover each pairing of active or inactive with acknowledged or
        /// unacknowledged.
        /// </summary>
        public bool ActiveAck { get; private set; }

        public bool ActiveUnack { get; private set; }

        public bool InactiveAck { get; private set; }

        public bool InactiveUnack { get; private set; }

        /// <summary>
        /// Include Suppressed Events
        /// </summary>
        public bool NotifySuppressedEvents { get; private set; }

        /// <summary>
        /// Include Voice when Acknowledged
        /// </summary>
        public bool NotifyVoiceForAckedEvents { get; private set; }

        /// <summary>
        /// Include Voice when Inactive
        /// </summary>
        public bool NotifyVoiceForInactiveEvents { get; private set; }
    }
}
