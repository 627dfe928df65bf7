using TELTATRA.Dispatcher.Log;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Timers;
    using BusinessCore.Helpers;
    using BusinessCore.Interfaces;
    using BusinessCore.MessageData;
    using Broadcasting;
    using Business.Resources;
    using Helpers;
    using Timer = System.Timers.Timer;

    #endregion

    /// <summary>
    ///     Class responsible for maintaining thread safety for the StrategyInstance collection.
    /// </summary>
    public class SynchronizedStrategyInstanceCollection : IDisposable, ICollection
    {
        /// <summary>
        /// Static, so one logger is shared by every collection instance, and assigning it affects
        /// all of them.
        /// </summary>
        private static ILogger _logger;

        /// <summary>
        ///     Instance of a BroadcastManager
        /// </summary>
        public IBroadcastManager BroadcastManager { get; set; } = Broadcasting.BroadcastManager.Singleton;

        /// <summary>
        /// Settable so a different factory can create instances. ProcessUpdate uses it for every
        /// new alarm.
        /// </summary>
        public IStrategyInstanceFactory StrategyInstanceFactory { get; set; } = new StrategyInstanceFactory();

        public IDispatcherLogger DispatcherLogger { get; set; }

        /// <summary>
        ///     Gets or sets the logger.
        /// </summary>
        /// <value>The logger.</value>
        public static ILogger Logger
        {
            protected get => _logger ?? (_logger = new RuntimeLogger());
            set => _logger = value;
        }

        /// <summary>
        ///     Gets a value indicating whether the collection is valid.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get
            {
                lock (_stateLock)
                {
                    // Also false when any executing strategy reports itself invalid.
                    return _stateLock != null && _expiredAlarmRequests != null && _executingStrategies != null
                           && !_executingStrategies.Values.Any(o => !o.IsValid);
                }
            }
        }

        /// <summary>
        /// An expire request must be older than this before a timer pass acts on it. It is also the
        /// expire timer's interval.
        /// </summary>
        private readonly TimeSpan _expirationCheckTime = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Lock order: _stateLock is taken before either of the other two locks, and never while
        /// holding one of them.
        /// </summary>
        private object
            _stateLock, _expireAlarmRequestLock, _expireStrategyListLock;

        private Timer _expiredAlarmsPruneTimer;

        /// <summary>
        ///     Timer used to check if there are any expirered alarms that need StrategyInstance.ExpireAlarm() method called.
        /// </summary>
        private Timer _expireAlarmTimer;

        /// <summary>
        ///     Used to keep track of Alarms that come in with the ExpireAlarm properties set.
        ///     Whenever a ExpireAlarm event comes in, the StartegyInstance.ExpireAlarm() must be called, by _expireAlarmTimer,
        ///     because strategies need to be stopped and live on.  This keeps track of the ExpireAlarms during a period of time
        ///     so that there is not race conditions between Strategy.Update() and Strategy.ExpireAlarm()
        /// </summary>
        private Dictionary<UniqueAlarmId, DateTime> _expiredAlarmRequests;

        /// <summary>
        ///     All strategies currently running in Dispatcher
        /// </summary>
        private Dictionary<UniqueAlarmId, StrategyInstance> _executingStrategies;

        /// <summary>
        /// Strategies removed from _executingStrategies after expiry but not yet stopped. They stay
        /// here until a prune pass finds them stopped and disposes them.
        /// </summary>
        private List<StrategyInstance> _expiredStrategies;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SynchronizedStrategyInstanceCollection" /> class.
        /// </summary>
        public SynchronizedStrategyInstanceCollection(IDispatcherLogger dispatcherLogger)
        {
            DispatcherLogger = dispatcherLogger;

            Initialize();
        }

        /// <summary>
        ///     Initializes this instance after construction or deserialization
        /// </summary>
        public void Initialize()
        {
            // Each field is created only when missing, so calling Initialize again keeps the
            // existing state.
            if (_stateLock == null)
            {
                _stateLock = new object();
            }

            if (_expireAlarmRequestLock == null)
            {
                _expireAlarmRequestLock = new object();
            }

            if (_expireStrategyListLock == null)
            {
                _expireStrategyListLock = new object();
            }

            if (_expiredAlarmRequests == null)
            {
                _expiredAlarmRequests = new Dictionary<UniqueAlarmId, DateTime>();
            }

            if (_expireAlarmTimer == null)
            {
                _expireAlarmTimer = new Timer(_expirationCheckTime.TotalMilliseconds);
            }

            if (_expiredAlarmsPruneTimer == null)
            {
                _expiredAlarmsPruneTimer = new Timer(TimeSpan.FromMinutes(5).TotalMilliseconds);
            }

            _expireAlarmTimer.Elapsed += ExpireAlarmCheck;
            _expiredAlarmsPruneTimer.Elapsed += ExpiredAlarmsPruneTimerOnElapsed;

            // We want prune the Expired Alarms periodically, but don't want to prune too often because we want to see these Alarms when we viewing the Missing Alarms View in LogViewer.
            _expiredAlarmsPruneTimer.AutoReset = false;

            //must start even when we are loading all strategies from persistence, and not processing expire alarm requests.
            _expireAlarmTimer.Start();
            _expiredAlarmsPruneTimer.Start();

            if (_executingStrategies == null)
            {
                _executingStrategies = new Dictionary<UniqueAlarmId, StrategyInstance>();
            }
            else
            {
                foreach (var strategyInstance in _executingStrategies.Values)
                {
                    // Existing instances, executing or expired, are re-initialized rather than
                    // replaced.
                    strategyInstance.Initialize();
                }
            }

            if (_expiredStrategies == null)
            {
                _expiredStrategies = new List<StrategyInstance>();
            }
            else
            {
                foreach (var expiredStrategy in _expiredStrategies)
                {
                    expiredStrategy.Initialize();
                }
            }
        }

        #region Public Methods
        /// <summary>
        ///     Updates the specified StrategyInstance with the specified alarm event.
        ///     Adds new StrategyInstances that are not in the collection yet.
        /// </summary>
        /// <param name="uniqueAlarmId"></param>
        /// <param name="strategyId"></param>
        /// <param name="alarmEventData"></param>
        public void Update(UniqueAlarmId uniqueAlarmId, Guid strategyId, AlarmEvent alarmEventData)
        {
            Logger.LogTrace();

            // ProcessUpdate returns true only when an existing strategy is stopped after this
            // event. A new strategy never triggers cleanup.
            if (ProcessUpdate(uniqueAlarmId, strategyId, alarmEventData))
            {
                CleanCollections(uniqueAlarmId);
            }
        }

        private bool ProcessUpdate(UniqueAlarmId uniqueAlarmId, Guid strategyId, AlarmEvent alarmEventData)
        {
            lock (_stateLock)
            {
                //shouldn't an expire alarm will have a UID that we don't have in the list anymore anyway, so we don't really need to check for this.
                //not sure if there's a use case for a delayed expire alarm, where Dispatcher clears the strategy for this alarm, but the expire alarm
                //shows up after the alarm partner...  if there is, then this could cause us to lead to that the clear doesn't happen.
                if (!_executingStrategies.ContainsKey(uniqueAlarmId))
                {
                    // An alarm with a pending expire request gets no new strategy. With no
                    // strategy to expire, only a prune pass removes the request, so this holds for
                    // roughly 5 to 10 minutes.
                    if (ExpireAlarmsContains(uniqueAlarmId))
                    {
                        return false;
                    }

                    Logger.Log(LogType.INF, $"Starting new StrategyInstance for Alarm [{alarmEventData.UniqueAlarmId.AlarmLifetimeId}]");

                    var strategy = StrategyInstanceFactory.CreateNotificationPolicy(strategyId, alarmEventData, DispatcherLogger);

                    //if an expire alarm comes in while there is an old session, we pass this highest level data to the strategy,
                    //and we end up with a situation where the expire alarm works its way into being handled upon the session start
                    //so we need to check initial state to see if this is a terminal state, and if so, just return.
                    
                    if (strategy.IsStopped)
                    {
                        // A strategy already stopped by its first event is disposed and never
                        // kept, and the alarm is logged as terminal.
                        strategy.Dispose();

                        Logger.Log(LogType.INF, "Received an initial event which matched the strategy's stop condition. Alarming will not occur.");
                        // If no description exists, actionDescription stays null and the event is
                        // logged without one.
                        LocalizationHelper.FriendlyDic.TryGetValue(Business.Enumerations.StrategyPolicyAction.Stopped, out string actionDescription);
                        DispatcherLogger.LogStrategyPolicyEvent(alarmEventData.UniqueAlarmId, DispatcherStringResources.Message_InitialEventTerminal, actionDescription);
                        return false;
                    }

                    if (strategy.IsValid)
                    {
                        // The broadcast goes out before the instance is added. Both happen under
                        // _stateLock, so no other update for this alarm runs in between.
                        BroadcastManager.ProcessNotification(new Broadcast
                        { StrategyId = strategyId, AlarmEvent = alarmEventData }); // BAF on INITIAL as well since the RefreshSecs delay between INITIAL and the next update can be a long time.

                        //else, this is a new strategy instance, lets add this to our collection...
                        Add(uniqueAlarmId, strategy);

                        Logger.Log(LogType.INF, $"New Strategy Started.{Environment.NewLine}There are {_executingStrategies.Count} total StrategyInstances running.");
                        // Returns false, so a strategy that was just added is never cleaned up in
                        // the same call.
                        return false;
                    }

                    // Neither stopped nor valid, so it is disposed and dropped. The next event for
                    // this alarm tries to create a new one.
                    strategy.Dispose();
                    Logger.Log(LogType.WRN, $"New Strategy was Invalid.{Environment.NewLine}There are {_executingStrategies.Count} total StrategyInstances running.");
                    return false;
                }

                Logger.Log(LogType.INF, "Updating existing StrategyInstance for Alarm [" + alarmEventData.UniqueAlarmId.AlarmLifetimeId + "]");

                // For an existing instance, the event is passed on, and whether it is now stopped
                // decides if Update cleans up.
                _executingStrategies[uniqueAlarmId].Update(alarmEventData);
                return _executingStrategies[uniqueAlarmId].IsStopped;
            }
        }

        /// <summary>
        /// Logs on both a hit and a miss. The lock is released on return, so the instance may be
        /// removed by another thread right after.
        /// </summary>
        internal bool TryGetAt(UniqueAlarmId id, out StrategyInstance strategyInstance)
        {
            lock (_stateLock)
            {
                if (_executingStrategies.ContainsKey(id))
                {
                    Logger.Log(LogType.INF, $"Found existing key [{id}]");
                    strategyInstance = _executingStrategies[id];
                    return true;
                }

                Logger.Log(LogType.INF, $"Could not find key [{id}]");
                strategyInstance = null;
                return false;
            }
        }

        /// <summary>
        ///     Removes StrategyInstances from this collection when an 'Expire' event is recevied.
        /// </summary>
        /// <param name="uniqueAlarmId"></param>
        /// <returns></returns>
        public bool InvalidateEvent(UniqueAlarmId uniqueAlarmId)
        {
            Logger.LogTrace();

            // Broadcast invalidation happens before and outside the lock, even when no strategy
            // exists for the ID.
            BroadcastManager.InvalidateNotification(uniqueAlarmId);

            lock (_stateLock)
            {
                // Skips the 5-second expire queue, and any queued request for this ID is left in
                // place.
                return StopStrategyAndExpireWithoutWaiting(uniqueAlarmId, DispatcherStringResources.Message_InvalidatedAlarm);
            }
        }

        public void InvalidateAllSourceEvents(string sourceType, string subSystem, string linkName)
        {
            Logger.LogTrace();

            BroadcastManager.InvalidateSource(linkName);

            lock (_stateLock)
            {
                // The keys are copied because StopStrategyAndExpireWithoutWaiting removes entries
                // during the loop. A null or empty linkName matches every link of the source type
                // and subsystem.
                foreach (var executingStrategiesKey in _executingStrategies.Keys.Where(s => s.SourceType == sourceType && s.SubSystem == subSystem && (string.IsNullOrEmpty(linkName) || (s.LinkName == linkName))).ToList())
                {
                    StopStrategyAndExpireWithoutWaiting(executingStrategiesKey, DispatcherStringResources.Message_InvalidatedAllSourceEvents);
                }
            }
        }

        /// <summary>
        ///     Terminates this instance.
        /// </summary>
        public void TerminateAllStrategies(string reason)
        {
            Logger.LogTrace();

            BroadcastManager.InvalidateAll();

            lock (_stateLock)
            {
                // Keys are copied for the same reason, since each stop removes its entry.
                foreach (var alarmId in _executingStrategies.Keys.ToList())
                {
                    StopStrategyAndExpireWithoutWaiting(alarmId, reason);
                }

                _executingStrategies.Clear();
            }

            lock (_expireStrategyListLock)
            {
                // Strategies waiting in the expired list are stopped and disposed too, under their
                // own lock after _stateLock has been released.
                foreach (var strategyInstance in _expiredStrategies)
                {
                    strategyInstance.Stop();
                    strategyInstance.Dispose();
                }

                _expiredStrategies.Clear();
            }
        }

        /// <summary>
        /// Returns false and does nothing if the ID is not executing. Otherwise the policy event is
        /// logged before the instance is removed.
        /// </summary>
        private bool StopStrategyAndExpireWithoutWaiting(UniqueAlarmId id, string reason)
        {
            lock (_stateLock)
            {
                //UID does not exist in our list - so lets send back...
                if (!_executingStrategies.TryGetValue(id, out StrategyInstance strategyInstance))
                {
                    return false;
                }
                #region New Persistence

                LocalizationHelper.FriendlyDic.TryGetValue(Business.Enumerations.StrategyPolicyAction.Stopped, out string actionDescription);
                DispatcherLogger.LogStrategyPolicyEvent(id, reason, actionDescription);

                #endregion
                var removed = _executingStrategies.Remove(id);
                strategyInstance.Stop();
                strategyInstance.InvalidateAlarm(id);
                strategyInstance.Dispose();
                return removed;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        ///     Needed for testing.
        /// </summary>
        internal void DoCleanup()
        {
        }

        /// <summary>
        ///     Adds the specified StrategyInstance to the internal collection
        /// </summary>
        /// <param name="id"></param>
        /// <param name="newInstance">The new instance.</param>
        private void Add(UniqueAlarmId id, StrategyInstance newInstance)
        {
            Logger.LogTrace();

            lock (_stateLock)
            {
                // Dictionary.Add throws on a duplicate key. ProcessUpdate calls this only after
                // finding the key absent under the same lock, which the same thread can re-enter.
                _executingStrategies.Add(id, newInstance);
            }
        }

        /// <summary>
        ///     Performs cleanup on the collections after processing a stop strategy or expire alarm
        /// </summary>
        /// <param name="uniqueAlarmId"></param>
        private void CleanCollections(UniqueAlarmId uniqueAlarmId)
        {
            // The pending expire request is dropped only when the strategy was actually removed.
            if (ProcessStrategyStopped(uniqueAlarmId))
            {
                lock (_expireAlarmRequestLock)
                {
                    if (_expiredAlarmRequests.ContainsKey(uniqueAlarmId))
                    {
                        _expiredAlarmRequests.Remove(uniqueAlarmId);
                    }
                }
            }
        }

        /// <summary>
        ///     Checks the state of the strategy.  If it is stopped, remove it from the collection.
        /// </summary>
        /// <param name="uniqueAlarmId"></param>
        /// <returns>True if the strategy stopped and was removed.</returns>
        private bool ProcessStrategyStopped(UniqueAlarmId uniqueAlarmId)
        {
            lock (_stateLock)
            {
                // Checked again under the lock because another thread may have changed or removed
                // the strategy since ProcessUpdate returned. Only a terminal state leads to
                // removal.
                if (_executingStrategies.ContainsKey(uniqueAlarmId) && _executingStrategies[uniqueAlarmId].IsTerminalState())
                {
                    // Order: ExpireAlarm, then Dispose, then removal from the dictionary.
                    _executingStrategies[uniqueAlarmId].ExpireAlarm(uniqueAlarmId);
                    _executingStrategies[uniqueAlarmId].Dispose();
                    _executingStrategies.Remove(uniqueAlarmId);
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region Strategies Collection Management    
        private bool ExpireAlarmsContains(UniqueAlarmId uniqueAlarmId)
        {
            lock (_expireAlarmRequestLock)
            {
                return _expiredAlarmRequests.ContainsKey(uniqueAlarmId);
            }
        }

        /// <summary>
        ///     Adds the specified alarm ID/LifeTimeID combo to the Dictionary.  Once the Timer hits, it passes the
        ///     alarm events in StrategyInstanceManager to the appropriate Strategy for handling of the Expire Alarm.
        /// </summary>
        /// <param name="id">The unique alarm ID.</param>
        public void ExpireAlarm(UniqueAlarmId id)
        {
            Logger.LogTrace();

            lock (_expireAlarmRequestLock)
            {
                // A duplicate request keeps the first timestamp, so repeated expires do not push
                // the deadline back.
                if (!_expiredAlarmRequests.ContainsKey(id))
                {
                    _expiredAlarmRequests.Add(id, DateTime.Now);
                    Logger.Log(LogType.INF, "Successfully added expired alarm to dictionary");
                }
            }
        }

        /// <summary>
        ///     Triggers when the expireAlarmTimer has passed the specified interval.
        ///     Checks the expireAlarm dictionary and forces Strategies to expire alarms that are in the dictionary that have been
        ///     there for more than 5 seconds.
        /// </summary>
        /// <param name="sender">Thread Origin</param>
        /// <param name="e">Not Used</param>
        private void ExpireAlarmCheck(object sender, ElapsedEventArgs e)
        {
            // Stopped during the pass so ticks do not pile up behind a slow pass. The next
            // 5-second interval counts from the end of this pass.
            _expireAlarmTimer.Stop();
            ProcessExpiredAlarms();
            _expireAlarmTimer.Start();
        }

        /// <summary>
        /// Acts only on strategies with a request older than 5 seconds that are already in a
        /// terminal state. The rest stay executing and are checked again on the next pass.
        /// </summary>
        private void ProcessExpiredAlarms()
        {
            //we capture expireAlarms that were last sent at exactly 5 seconds prior to this timer hit.  this way we don't WIPE OUT valid events that we have not processed.        
            var expiredAlarms = ExpireAlarmRequestFrom(_expirationCheckTime);

            //we want to gather the alarms we will be processing up front because someone might be updating the list with new expireAlarm events.
            var alarmsToExpire = StrategiesWithExpireRequest(expiredAlarms);

            var strategyInstanceExpiredAlarms = new List<UniqueAlarmId>();
            var expiredAlarmsWithExpiredStrategies = new List<UniqueAlarmId>();

            // under the state lock, so that an update of the same alarm does not run on a strategy that is being expired and disposed.
            lock (_stateLock)
            {
                foreach (var s in alarmsToExpire)
                {
                    //for each KeyPair, Set StrategyInstance ExpireAlarm and AlarmEvent and AlarmEventGuid equal to item.Value.
                    if (s.Value.IsTerminalState())
                    {
                        s.Value.ExpireAlarm(s.Key);
                        strategyInstanceExpiredAlarms.Add(s.Key);
                        if (s.Value.IsStopped)
                        {
                            // Stopped after expiry, so it is disposed and its request is dropped
                            // below.
                            s.Value.Dispose();
                            expiredAlarmsWithExpiredStrategies.Add(s.Key);
                        }
                        else
                        {
                            lock (_expireStrategyListLock)
                            {
                                // Not yet stopped, so it is kept in the expired list. Its request
                                // stays until pruned, so later events for this alarm start no new
                                // strategy.
                                _expiredStrategies.Add(s.Value);
                            }
                        }
                    }
                }

                // Every terminal strategy leaves _executingStrategies, whether it is stopped or
                // not.
                RemoveStrategies(strategyInstanceExpiredAlarms);
            }
            // Only requests whose strategy was disposed are dropped here. The rest wait for the
            // prune pass.
            RemoveExpiredList(expiredAlarmsWithExpiredStrategies);

            expiredAlarms.Clear();
            alarmsToExpire.Clear();
            strategyInstanceExpiredAlarms.Clear();
            expiredAlarmsWithExpiredStrategies.Clear();
        }

        private void RemoveExpiredList(List<UniqueAlarmId> expireAlarmIds)
        {
            lock (_expireAlarmRequestLock)
            {
                foreach (var uid in expireAlarmIds)
                {
                    _expiredAlarmRequests.Remove(uid);
                }
            }
        }

        private void RemoveStrategies(List<UniqueAlarmId> alarms)
        {
            lock (_stateLock)
            {
                foreach (var alarm in alarms)
                {
                    _executingStrategies.Remove(alarm);
                }
            }
        }

        /// <summary>
        /// Matching instances are copied under the lock. IDs with no executing strategy are ignored
        /// and keep their request.
        /// </summary>
        private Dictionary<UniqueAlarmId, StrategyInstance> StrategiesWithExpireRequest(List<UniqueAlarmId> expiredAlarms)
        {
            var strategiesWithExpireRequest = new Dictionary<UniqueAlarmId, StrategyInstance>();

            lock (_stateLock)
            {
                foreach (var alarm in expiredAlarms)
                {
                    if (_executingStrategies.TryGetValue(alarm, out StrategyInstance strategyInstance))
                    {
                        strategiesWithExpireRequest.Add(alarm, strategyInstance);
                    }
                }
            }

            return strategiesWithExpireRequest;
        }


        private List<UniqueAlarmId> ExpireAlarmRequestFrom(TimeSpan timespan)
        {
            //we capture expireAlarms that were last sent at exactly 5 seconds prior to this timer hit.  this way we don't WIPE OUT valid events that we have not processed.
            lock (_expireAlarmRequestLock)
            {
                // The test is strictly "greater than". A request made at t=0 qualifies only once
                // it is over 5 s old, so with a pass every 5 s it is acted on between about 5 and
                // 10 s later.
                return _expiredAlarmRequests.Where(a => DateTime.Now - a.Value > timespan).Select(f => f.Key).ToList();
            }
        }

        /// <summary>
        ///     Delete the expired alarms that were requested at least 5 min ago
        ///     We want to do this to limit the number of times we will ever do this type of delayed expiration.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="elapsedEventArgs"></param>
        private void ExpiredAlarmsPruneTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // AutoReset is false, so this restart is what schedules the next prune, 5 minutes
            // after this pass ends.
            _expiredAlarmsPruneTimer.Stop();
            PruneExpiredAlarms();
            _expiredAlarmsPruneTimer.Start();
        }

        /// <summary>
        ///     Remove Expire Requests from a Dictionary if the Expire Request is past the point of them being useful.
        /// </summary>
        private void PruneExpiredAlarms()
        {
            Logger.LogTrace();

            lock (_expireAlarmRequestLock)
            {
                // Requests older than 5 minutes are dropped. With a pass every 5 minutes, an entry
                // lasts about 5 to 10 minutes.
                var alarmsToPrune =
                        _expiredAlarmRequests.Where(a => DateTime.Now - a.Value > TimeSpan.FromMinutes(5))
                                             .Select(f => f.Key)
                                             .ToList();

                foreach (var alarm in alarmsToPrune)
                {
                    try
                    {
                        _expiredAlarmRequests.Remove(alarm);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                }

                alarmsToPrune.Clear();
            }

            lock (_expireStrategyListLock)
            {
                // Only stopped strategies leave the expired list. Those still running are kept for
                // a later pass.
                var strategiesToPrune = _expiredStrategies.Where(s => s.IsStopped).ToList();
                foreach (var strategy in strategiesToPrune)
                {
                    _expiredStrategies.Remove(strategy);
                    strategy.Dispose();
                }

                strategiesToPrune.Clear();
            }
        }
        #endregion

        #region IDispose implementation

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only
        ///     unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Timers are disposed first so they schedule no further expiry or prune passes while
            // the collections are emptied.
            if (_expiredAlarmsPruneTimer != null)
            {
                _expiredAlarmsPruneTimer.Dispose();
                _expiredAlarmsPruneTimer = null;
            }

            if (_expireAlarmTimer != null)
            {
                _expireAlarmTimer.Dispose();
                _expireAlarmTimer = null;
            }

            lock (_stateLock)
            {
                if (_executingStrategies != null)
                {
                    try
                    {
                        // An exception from one instance's Dispose skips the remaining instances
                        // and the Clear. It is logged, not rethrown.
                        foreach (var instance in _executingStrategies.Values)
                        {
                            instance.Dispose();
                        }

                        _executingStrategies.Clear();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                }
            }


            lock (_expireStrategyListLock)
            {
                if (_expiredStrategies != null)
                {
                    try
                    {
                        foreach (var instance in _expiredStrategies)
                        {
                            // Running expired strategies are stopped before disposal, while
                            // already-stopped ones are only disposed.
                            if (!instance.IsStopped)
                            {
                                instance.Stop();
                            }

                            instance.Dispose();
                        }

                        _expiredStrategies.Clear();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                }
            }
        }
        #endregion

        #region ICollection Implementation
        public void CopyTo(Array array, int index)
        {
            Logger.LogTrace();

            lock (_stateLock)
            {
                // Copies only the StrategyInstance values, not the keys.
                _executingStrategies.Values.ToArray().CopyTo(array, index);
            }
        }

        public int Count
        {
            get
            {
                lock (_stateLock)
                {
                    return _executingStrategies.Count;
                }
            }
        }

        /// <summary>
        /// Every member locks _stateLock, and callers that lock SyncRoot share that same lock.
        /// </summary>
        public bool IsSynchronized => true;

        public object SyncRoot => _stateLock;

        public IEnumerator GetEnumerator()
        {
            lock (_stateLock)
            {
                // The enumerator walks a copy taken under the lock, so iterating holds no lock and
                // does not see later changes. Its items are key/value pairs, not bare instances as
                // in CopyTo.
                return _executingStrategies.ToList().GetEnumerator();
            }
        }
        #endregion

        public List<Broadcast> GetSnapshot()
        {
            lock (_stateLock)
            {
                // One Broadcast per executing strategy, built from its strategy ID and alarm event
                // snapshot. Strategies in the expired list are not included.
                return _executingStrategies.Select(valuePair => new Broadcast { StrategyId = valuePair.Value.NotificationPolicyInfo.StrategyId, AlarmEvent = valuePair.Value.AlarmEventSnapshot }).ToList();
            }
        }
    }
}
