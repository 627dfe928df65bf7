/*
 * Holds one subscriber's name, mute-on-standby flag, callback, strategy ids and subscription type,
 * each set once in the constructor and read-only afterwards.
 */
using System.Collections.Generic;
using TELTATRA.Dispatcher.Runtime.Services;

namespace TELTATRA.Dispatcher.Runtime.Broadcasting
{
    public class Subscriber
    {
        public Subscriber(string name, bool isMuteOnStandby, IAlarmSubscriberCallback callback, List<System.Guid> strategies, SubscriptionType subscriptionType)
        {
            Name = name;
            IsMuteOnStandby = isMuteOnStandby;
            Callback = callback;
            Strategies = strategies;
            SubscriptionType = subscriptionType;
        }

        public string Name { get; }

        public bool IsMuteOnStandby { get; }

        public IAlarmSubscriberCallback Callback { get; }

        /// <summary>
        /// Exposes the same list the constructor received, not a copy, so later changes made
        /// through that list still show here.
        /// </summary>
        public IReadOnlyList<System.Guid> Strategies { get; }

        public SubscriptionType SubscriptionType { get; }
    }
}
