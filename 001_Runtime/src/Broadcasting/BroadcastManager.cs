/*
 * Tracks callback clients and fans alarm broadcasts out to them. Clients register through
 * Subscribe either by strategy, kept per strategy id in _subscriptions, or by alarm id, whose
 * client names AddSubscriptionForAlarmId records in _alarmIdSubscriptions; _subscribers holds
 * every registered client. Notification, expiry, invalidation and standby calls pass their work to
 * Run.Background and end in Execute, which calls the matching callback method on each target with
 * an open channel and unsubscribes targets whose channel is not open. _lock guards the subscriber
 * list, the strategy map and the standby flag, while _alarmIdSubscriptionLock guards only the
 * alarm-id map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Runtime.Services;

namespace TELTATRA.Dispatcher.Runtime.Broadcasting
{
	public class BroadcastManager : IBroadcastManager
	{
		/// <summary>
		/// Monitor locks are re-entrant, so methods holding this lock can call Unsubscribe or
		/// ValidateSubscriber, which take it again.
		/// </summary>
		private static readonly object _lock = new object();

		/// <summary>
		/// Kept separate so alarm-id bookkeeping does not wait on the subscriber lock.
		/// </summary>
		private static readonly object _alarmIdSubscriptionLock = new object();

		private static readonly BroadcastManager _instance = new BroadcastManager();
		public static BroadcastManager Singleton => _instance;

		/// <summary>
		/// Strategy key that matches every broadcast: subscribers listed under it receive all
		/// strategies, both in GetStrategyIdBasedSubscribers and when pending events are replayed
		/// after standby.
		/// </summary>
		private readonly Guid _allStrategiesId = Guid.Empty;

		/// <inheritdoc />
		public ILogger Logger { get; set; } = new RuntimeLogger();

		private readonly List<Subscriber> _subscribers = new List<Subscriber>();
		private readonly Dictionary<Guid, List<Subscriber>> _subscriptions = new Dictionary<Guid, List<Subscriber>>();
		/// <summary>
		/// Holds client names rather than Subscriber objects; names are resolved against
		/// _subscribers at send time, so a name with no live alarm-id subscriber is skipped.
		/// </summary>
		private readonly Dictionary<UniqueAlarmId, List<string>> _alarmIdSubscriptions = new Dictionary<UniqueAlarmId, List<string>>();

		/// <summary>
		/// Starts as the opposite of the standby manager's IsActive; afterwards only
		/// HandleStandbyStateChanged changes it.
		/// </summary>
		private bool _isInStandby = !Helpers.StandbyStateManager.Singleton.IsActive;

		private BroadcastManager()
		{
		}

		/// <inheritdoc />
		public IReadOnlyList<Subscriber> Subscribers
		{
			get
			{
				lock (_lock)
				{
					// Returns a copy so callers such as Execute can iterate while subscribers are
					// added or removed.
					return new List<Subscriber>(_subscribers);
				}
			}
		}

		/// <inheritdoc />
		public IReadOnlyDictionary<Guid, List<Subscriber>> Subscriptions
		{
			get
			{
				lock (_lock)
				{
					// The copy is shallow: its lists are the same objects held in _subscriptions,
					// so removing from them changes the live map, which
					// TryCleanStrategyIdBasedSubscriptions relies on.
					return new Dictionary<Guid, List<Subscriber>>(_subscriptions);
				}
			}
		}

		/// <inheritdoc />
		/// <summary>
		/// Current standby state
		/// </summary>
		public bool IsInStandby
		{
			get
			{
				lock (_lock)
				{
					return _isInStandby;
				}
			}
		}

		public GenericResult Subscribe(string client, List<Guid> strategies, bool isMuteOnStandby,
									   IAlarmSubscriberCallback callback, SubscriptionType subscriptionType)
		{
			Logger.LogTrace();
			lock (_lock)
			{
				var subscriber = new Subscriber(client, isMuteOnStandby, callback, strategies, subscriptionType);
				// Validation runs under the same lock as Add, so no other Subscribe can register
				// the same name between the duplicate check and the insert.
				var result = ValidateSubscriber(subscriber);
				if (!result.Succeeded)
				{
					return result;
				}

				Add(subscriber);

				return result;
			}
		}

		public bool AddSubscriptionForAlarmId(string client, UniqueAlarmId alarmId)
		{
			Logger.LogTrace();
			lock (_alarmIdSubscriptionLock)
			{
				try
				{
					// Adding a client already listed for the alarm id changes nothing and still
					// returns true; false comes only from a caught exception. The name is not
					// checked against registered subscribers.
					if (_alarmIdSubscriptions.ContainsKey(alarmId))
					{
						var subs = _alarmIdSubscriptions[alarmId];
						var existent = subs.FirstOrDefault(item => item == client);
						if (existent == null)
						{
							subs.Add(client);
							return true;
						}

						return true;
					}

					_alarmIdSubscriptions.Add(alarmId, new List<string>() { client });
					return true;
				}
				catch (Exception e)
				{
					Logger.LogException(e);
					return false;
				}
			}
		}

		public bool IsSubscriptionAlive(string client)
		{
			Logger.LogTrace();
			lock (_lock)
			{
				var subscriber = _subscribers.FirstOrDefault(current => current.Name == client);
				if (subscriber == null)
				{
					return false;
				}

				// A client whose channel has left Opened is unsubscribed here, so a false answer
				// also drops its registrations.
				var isAlive = subscriber.Callback.State == CommunicationState.Opened;
				if (!isAlive)
				{
					Unsubscribe(client);
				}

				return isAlive;
			}
		}

		public void Unsubscribe(string client)
		{
			Logger.LogTrace();
			// Removal from _subscribers and cleanup of the maps take separate lock acquisitions,
			// not one atomic step.
			var subscriber = RemoveSubscriber(client);
			if (subscriber == null)
			{
				// With no registered subscriber the type is unknown, so the name is scrubbed from
				// both maps.
				TryCleanStrategyIdBasedSubscriptions(client);
				TryCleanAlarmIdBasedSubscriptions(client);
				return;
			}

			if (subscriber.SubscriptionType == SubscriptionType.BasedOnStrategy)
			{
				TryCleanStrategyIdBasedSubscriptions(client);
			}
			else if (subscriber.SubscriptionType == SubscriptionType.BasedOnAlarmId)
			{
				TryCleanAlarmIdBasedSubscriptions(client);
			}
		}

		public void ProcessNotification(Broadcast broadcast)
		{
			Logger.LogTrace();
			Run.Background(() => ProcessNotificationInternal(broadcast));
		}

		public void ExpireNotification(UniqueAlarmId alarmId)
		{
			Logger.LogTrace();
			Run.Background(
				() =>
				{
					ExpireNotificationInternal(alarmId);
					// Dropping the entry means later broadcasts for this alarm id reach only
					// strategy-based subscribers.
					RemoveSubscriptionForAlarmId(alarmId);
				});
		}

		public void InvalidateNotification(UniqueAlarmId alarmId)
		{
			Logger.LogTrace();
			Run.Background(
				() =>
				{
					InvalidateNotificationInternal(alarmId);
					RemoveSubscriptionForAlarmId(alarmId);
				});
		}

		public void InvalidateAll()
		{
			Logger.LogTrace();
			Run.Background(
				() =>
				{
					InvalidateAllInternal();
					// Invalidating everything also empties the whole alarm-id map.
					ClearAllAlarmIdBasedSubscriptions();
				});
		}

		public void InvalidateSource(string name)
		{
			Logger.LogTrace();
			Run.Background(
				() =>
				{
					InvalidateSourceInternal(name);
					// Removes every alarm-id entry whose LinkName equals the source name.
					ClearAlarmIdWithLinkName(name);
				});
		}

		public void NotifyStandbyState(List<Broadcast> events, bool isInStandby)
		{
			Logger.LogTrace();
			Run.Background(() => HandleStandbyStateChanged(events, isInStandby));
		}
		private GenericResult ValidateSubscriber(Subscriber subscriber)
		{
			var result = new GenericResult();
			if (string.IsNullOrWhiteSpace(subscriber.Name))
			{
				result.Error = "Can not register Client with an empty name";
			}
			else if (subscriber.Callback == null)
			{
				result.Error = $"Can not register Client '{subscriber.Name}' with a null callback";
			}
			else
			{
				if (subscriber.SubscriptionType == SubscriptionType.BasedOnStrategy &&
					(subscriber.Strategies == null || !subscriber.Strategies.Any()))
				{
					result.Error = $"Client '{subscriber.Name}' must provide at least one strategy id ";
				}
				else
				{
					lock (_lock)
					{
						var existent = _subscribers.FirstOrDefault(current => current.Name == subscriber.Name);
						// An existing registration is replaced when its channel is no longer open
						// or when it is alarm-id based; an open strategy-based one makes this
						// request fail. Example: client "A" registered by strategy with an open
						// channel, a second Subscribe for "A" returns an error and the first
						// stays.
						if (existent != null && existent.Callback.State != CommunicationState.Opened)
						{
							Unsubscribe(subscriber.Name);
						}
						else if (existent != null &&
								 existent.SubscriptionType == SubscriptionType.BasedOnAlarmId)
						{
							Unsubscribe(subscriber.Name);
						}
						else if (existent != null)
						{
							result.Error = $"Client with name {subscriber.Name} is already registered, ignoring this request.";
						}
					}
				}
			}

			if (string.IsNullOrWhiteSpace(result.Error))
			{
				result.Succeeded = true;
				return result;
			}

			// Each failure is logged before the result, with Succeeded still false, is returned.
			Logger.Log(LogType.Error, 0, result.Error);
			return result;
		}

		private void Add(Subscriber subscriber)
		{
			lock (_lock)
			{
				_subscribers.Add(subscriber);
				// For each strategy id any older entry with the same name is replaced, so a name
				// appears at most once per strategy list.
				foreach (var strategyId in subscriber.Strategies)
				{
					if (_subscriptions.ContainsKey(strategyId))
					{
						var subs = _subscriptions[strategyId];
						var existent = subs.FirstOrDefault(current => current.Name == subscriber.Name);
						if (existent != null)
						{
							subs.Remove(existent);
						}

						subs.Add(subscriber);
						continue;
					}

					_subscriptions.Add(strategyId, new List<Subscriber> { subscriber });
				}
			}
		}

		private Subscriber RemoveSubscriber(string client)
		{
			lock (_lock)
			{
				var subscriber = _subscribers.FirstOrDefault(current => current.Name == client);
				if (subscriber != null)
				{
					_subscribers.Remove(subscriber);
				}

				return subscriber;
			}
		}
		private void TryCleanStrategyIdBasedSubscriptions(string client)
		{
			lock (_lock)
			{
				// Enumerates a dictionary copy; ToList on the inner filter avoids changing a list
				// while enumerating it.
				foreach (var sub in Subscriptions)
				{
					foreach (var subscriber in sub.Value.Where(subscriber => subscriber.Name == client).ToList())
					{
						sub.Value.Remove(subscriber);
					}
				}
			}
		}

		private void TryCleanAlarmIdBasedSubscriptions(string client)
		{
			lock (_alarmIdSubscriptionLock)
			{
				foreach (var sub in _alarmIdSubscriptions)
				{
					foreach (var subscriber in sub.Value.Where(subscriber => subscriber == client).ToList())
					{
						sub.Value.Remove(subscriber);
					}
				}
			}
		}

		private void RemoveSubscriptionForAlarmId(UniqueAlarmId alarmId)
		{
			if (alarmId == null)
			{
				return;
			}

			lock (_alarmIdSubscriptionLock)
			{
				if (_alarmIdSubscriptions.ContainsKey(alarmId))
				{
					_alarmIdSubscriptions.Remove(alarmId);
				}
			}
		}

		private void ClearAllAlarmIdBasedSubscriptions()
		{
			lock (_alarmIdSubscriptionLock)
			{
				_alarmIdSubscriptions.Clear();
			}
		}

		private void ClearAlarmIdWithLinkName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}

			lock (_alarmIdSubscriptionLock)
			{
				// ToList collects matches first so entries can be removed from the dictionary
				// inside the loop.
				foreach (var sub in _alarmIdSubscriptions.Where(s => s.Key.LinkName == name).ToList())
				{
					if (sub.Key != null)
					{
						_alarmIdSubscriptions.Remove(sub.Key);
					}
				}
			}
		}

		private async void HandleStandbyStateChanged(List<Broadcast> events, bool isInStandby)
		{
			lock (_lock)
			{
				// A repeated call with an unchanged state returns without notifying anyone.
				if (_isInStandby == isInStandby)
				{
					return;
				}

				_isInStandby = isInStandby;
			}

			var eventsToSend = events ?? new List<Broadcast>();
			foreach (var subscriber in Subscribers)
			{
				var broadcasts = new List<Broadcast>();
				// Only when leaving standby do muted subscribers get the pending events they
				// missed, filtered to their strategies; all others get an empty list. Example: a
				// subscriber on strategy S with pending events for S and T gets only the S event,
				// while one listed under _allStrategiesId gets both.
				if (!isInStandby && subscriber.IsMuteOnStandby && eventsToSend.Any())
				{
					broadcasts = subscriber.Strategies.Contains(_allStrategiesId)
						? eventsToSend
						: eventsToSend.Where(item => subscriber.Strategies.Contains(item.StrategyId)).ToList();
				}

				// ignoreStandby is true so the state change reaches muted subscribers too.
				await Execute(new List<Subscriber> { subscriber }, callback => callback.NotifyStandbyMode(isInStandby, broadcasts), true);
			}
		}

		private async void ProcessNotificationInternal(Broadcast broadcast)
		{
			var strategyIdBasedSubscribers = GetStrategyIdBasedSubscribers(broadcast);
			var alarmIdBasedSubscribers = GetAlarmIdBasedSubscribers(broadcast);
			// Union drops duplicates, so a client matched both by strategy and by alarm id is
			// notified once.
			var targetSubscribers = strategyIdBasedSubscribers.Union(alarmIdBasedSubscribers).ToList();

			await Execute(targetSubscribers,
				callback => callback.ProcessNotification(broadcast));
		}

		private List<Subscriber> GetStrategyIdBasedSubscribers(Broadcast broadcast)
		{
			var subscribersForAllStrategies = new List<Subscriber>();
			var subscribers = new List<Subscriber>();
			lock (_lock)
			{
				if (_subscriptions.ContainsKey(broadcast.StrategyId))
				{
					subscribers = _subscriptions[broadcast.StrategyId].ToList();
				}

				if (_subscriptions.ContainsKey(_allStrategiesId))
				{
					subscribersForAllStrategies = _subscriptions[_allStrategiesId].ToList();
				}
			}

			// Example: a strategy list X,Y and an all-strategies list Y,Z give X,Y,Z, each once.
			foreach (var foundSubscriberToAdd in subscribersForAllStrategies.Where(subscriber => !subscribers.Contains(subscriber)))
			{
				subscribers.Add(foundSubscriberToAdd);
			}

			return subscribers;
		}

		private List<Subscriber> GetAlarmIdBasedSubscribers(Broadcast broadcast)
		{
			var alarmIdBasedSubscribers = new List<Subscriber>();
			var alarmIdSubscribers = new List<string>();
			lock (_alarmIdSubscriptionLock)
			{
				if (_alarmIdSubscriptions.ContainsKey(broadcast.AlarmEvent.UniqueAlarmId))
				{
					alarmIdSubscribers = _alarmIdSubscriptions[broadcast.AlarmEvent.UniqueAlarmId].ToList();
				}
			}

			// Only alarm-id based subscribers count; a mapped name now registered by strategy is
			// ignored.
			var alarmIdBasedSubscribersList = Subscribers.Where(s => s.SubscriptionType == SubscriptionType.BasedOnAlarmId).ToList();
			foreach (var client in alarmIdSubscribers)
			{
				var candidate = alarmIdBasedSubscribersList.FirstOrDefault(s => s.Name == client);
				if (candidate != null)
				{
					alarmIdBasedSubscribers.Add(candidate);
				}
			}

			return alarmIdBasedSubscribers;
		}

		private async void ExpireNotificationInternal(UniqueAlarmId alarmId)
		{
			await Execute(Subscribers, callback => callback.ExpireNotification(alarmId));
		}

		private async void InvalidateNotificationInternal(UniqueAlarmId alarmId)
		{
			await Execute(Subscribers, callback => callback.InvalidateNotification(alarmId));
		}

		private async void InvalidateAllInternal()
		{
			await Execute(Subscribers, callback => callback.InvalidateAll());
		}

		private async void InvalidateSourceInternal(string name)
		{
			await Execute(Subscribers, callback => callback.InvalidateSource(name));
		}

		private async Task Execute(IReadOnlyList<Subscriber> subscribers, Func<IAlarmSubscriberCallback, Task> action,
			bool ignoreStandby = false, [CallerMemberName] string caller = null)
		{
			if (!subscribers.Any())
			{
				return;
			}

			// Standby is read once, so a change during the loop does not affect this pass.
			var isInStandby = IsInStandby;
			foreach (var subscriber in subscribers)
			{
				try
				{
					// The list passed in is a snapshot, so unsubscribing here does not disturb the
					// loop.
					if (subscriber.Callback.State != CommunicationState.Opened)
					{
						Unsubscribe(subscriber.Name);
						continue;
					}

					// Muted subscribers are skipped while in standby unless ignoreStandby is set.
					if (!ignoreStandby && subscriber.IsMuteOnStandby && isInStandby)
					{
						continue;
					}

					await action(subscriber.Callback);
				}
				catch (Exception e)
				{
					// A failing call is logged with the caller's name and the loop moves on; the
					// subscriber is dropped only if its channel has also left Opened.
					if (subscriber.Callback.State != CommunicationState.Opened)
					{
						Unsubscribe(subscriber.Name);
					}

					Logger.LogException(e, 0, $"Unable to execute '{caller}' for Client '{subscriber.Name}'");
				}
			}
		}
	}
}
