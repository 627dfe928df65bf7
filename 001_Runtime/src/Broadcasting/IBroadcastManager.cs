using System;
using System.Collections.Generic;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Runtime.Services;

namespace TELTATRA.Dispatcher.Runtime.Broadcasting
{
	/// <summary>
	/// This enum defines the different (related) cases of Subscription
	/// NOTE: Only used by shared memory clients
	/// </summary>
	public enum SubscriptionType
	{
		/// <summary>
		/// Notifications for this subscriber are picked by the strategy ids given to Subscribe,
		/// where Guid.Empty stands for all strategies.
		/// </summary>
		BasedOnStrategy,
		/// <summary>
		/// Alarm ids are added one at a time through AddSubscriptionForAlarmId, since Subscribe
		/// takes no alarm ids.
		/// </summary>
		BasedOnAlarmId
	}

	/// <summary>
	/// This interface defines all the contracts available to the runtime
	/// NOTE: Only used by shared memory clients
	/// </summary>
	public interface IBroadcastManager
	{
		/// <summary>
		/// All the current subscribers
		/// </summary>
		IReadOnlyList<Subscriber> Subscribers { get; }

		/// <summary>
		/// All the current subscriptions
		/// </summary>
		IReadOnlyDictionary<Guid, List<Subscriber>> Subscriptions { get; }

		/// <summary>
		/// If the standby is active
		/// </summary>
		bool IsInStandby { get; }


		/// <summary>
		/// Register a client to broadcast runtime events
		/// </summary>
		/// <param name="client">The client unique name. that will be used while sending back/forth notifications</param>
		/// <param name="strategies">
		/// Strategies that interest to the subscriber <para></para>
		/// Use <see cref="Guid.Empty"/> as subscribe to all strategies case, ONLY used by the Summary Report</param>
		/// <param name="isMuteOnStandby">if the subscriber must not receive notifications while standby is active</param>
		/// <param name="callback">callback action</param>
		/// <param name="subscriptionType">define the way the notifications for this subscriber will be processed</param>
		/// <returns>Indicates if the registration succeed or not, including extra information</returns>
		GenericResult Subscribe(string client, List<Guid> strategies, bool isMuteOnStandby,
								IAlarmSubscriberCallback callback, SubscriptionType subscriptionType);

		/// <summary>
		/// Add the AlarmId which is specific for the client.
		/// </summary>
		/// <param name="client">The client unique name</param>
		/// <param name="alarmId">UniqueAlarmId</param>
		/// <returns>Indicates if the registration succeed</returns>
		bool AddSubscriptionForAlarmId(string client, UniqueAlarmId alarmId);

		/// <summary>
		/// Indicates if the client has a valid subscription
		/// </summary>
		/// <param name="client">The client unique name</param>
		bool IsSubscriptionAlive(string client);

		/// <summary>
		/// Remove the strategies subscription for a client
		/// </summary>
		/// <param name="client">The client unique name</param>
		void Unsubscribe(string client);

		/// <summary>
		/// Brodcast an update, or heart beat indicate that the broadcaster is alive
		/// </summary>
		/// <param name="broadcast">The broadcast event</param>
		void ProcessNotification(Broadcast broadcast);

		/// <summary>
		/// Takes the same UniqueAlarmId key as InvalidateNotification, but it is raised on expiry
		/// rather than by a user's invalidation.
		/// </summary>
		void ExpireNotification(UniqueAlarmId alarmId);

		/// <summary>
		/// User with invalidate rights has invalidated an event: match the event instance with the associated UniqueAlarmId
		/// </summary>
		/// <param name="alarmId">UniqueAlarmId</param>
		void InvalidateNotification(UniqueAlarmId alarmId);

		/// <summary>
		/// User hass chosen to delete all events in the main list
		/// </summary>
		void InvalidateAll();

		/// <summary>
		/// Invalidate all event from a partifcular runtime
		/// </summary>
		/// <param name="name">the runtime name</param>
		void InvalidateSource(string name);

		/// <summary>
		/// Notify all standby mode activation or deactivation
		/// </summary>
		/// <param name="events">Current pending events</param>
		/// <param name="isInStandby">standby status</param>
		void NotifyStandbyState(List<Broadcast> events, bool isInStandby);
	}
}
