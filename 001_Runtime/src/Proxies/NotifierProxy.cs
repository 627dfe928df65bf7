/*
 * Decides whether this dispatcher or a peer sends each notification. UpdateLead finds the lead
 * from this host's place in the list of dispatcher endpoints. The lead sends at once and then
 * calls all peer dispatchers with the event id. A non-lead parks the event behind a one-shot
 * timer. If a peer's announcement arrives first, InformNotificationRequested drops the parked
 * event; if the timer fires first, TimerElapsed takes the lead role and sends the event itself.
 * Locks are always taken as _eventLock before _leadLock or _timerLock, never the reverse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Timers;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.DispatcherRt;
using TELTATRA.Dispatcher.Runtime.NotifierRuntime;
using ModuleInfo = TELTATRA.Dispatcher.Business.ModuleInfo;

namespace TELTATRA.Dispatcher.Runtime.Proxies
{
    internal class NotifierProxy
    {
        /// <summary>
        /// Scales the standby wait: 1 for the first listed dispatcher, 2 for the second and so on,
        /// so later-listed nodes wait longer before stepping in.
        /// </summary>
        private int _timeoutMultiplier = 1;
        /// <summary>
        /// Events a non-lead is holding, keyed by event id string, together with the connection
        /// needed to send them later.
        /// </summary>
        private readonly Dictionary<string, Tuple<ConnectionInfo, NotificationEvent>> _notificationEvents;
        /// <summary>
        /// One timer per parked event id, with the same keys as _notificationEvents. Guarded by
        /// _timerLock.
        /// </summary>
        private readonly Dictionary<string, Timer> _timers;
        /// <summary>
        /// Event ids a peer has announced as sent, with their arrival time. Used to skip events
        /// that were already handled, and trimmed on each new announcement.
        /// </summary>
        private List<Tuple<string, DateTime>> _eventsFromLead;

        private static readonly NotifierProxy _instance = new NotifierProxy();
        private static readonly object _leadLock = new object();
        private static readonly object _eventLock = new object();
        private static readonly object _timerLock = new object();

        private static IDispatcherLogger _dispatcherLogger;
        public static IDispatcherLogger DispatcherLogger
        {
            // Created on first read if none was set; the setter lets a different logger be used
            // instead.
            get { return _dispatcherLogger ?? (_dispatcherLogger = new DispatcherLogger()); }
            set { _dispatcherLogger = value; }
        }

        public static NotifierProxy Singleton
        {
            get { return _instance; }
        }

        /// <summary>
        /// Null until UpdateLead first runs, which PerformNotification triggers on its first call.
        /// </summary>
        private bool? _isLead = null;

        private NotifierProxy()
        {
            _notificationEvents = new Dictionary<string, Tuple<ConnectionInfo, NotificationEvent>>();
            _timers = new Dictionary<string, Timer>();
            _eventsFromLead = new List<Tuple<string, DateTime>>();
        }

        public void PerformNotification(ConnectionInfo connectionInfo, NotificationEvent notificationEvent)
        {
            if (_isLead == null)
                UpdateLead();

            // Lead path: send now, then call the peers so they can cancel their standby copies.
            if (_isLead == true)
            {
                Logger.Log(LogType.MethodEntry, 1, "Dispatcher will perform notification of " + notificationEvent.Id + " as lead");
                InvokeNotification(connectionInfo, notificationEvent);
                InvokeInformNotificationRequested(notificationEvent.Id.ToString());
                return;
            }

            Logger.Log(LogType.MethodEntry, 1, "Dispatcher will prepare notification of " + notificationEvent.Id + " as non-lead");

            lock (_eventLock)
            {
                // An event is parked only once, and not at all while a peer's announcement for it
                // is still in _eventsFromLead. A repeated call for the same id is ignored.
                if (!_notificationEvents.ContainsKey(notificationEvent.Id.ToString()) &&
                    _eventsFromLead.All(o => o.Item1 != notificationEvent.Id.ToString()))
                {
                    // Example: the base wait is 120000 ms. A node third in the endpoint list has
                    // multiplier 3 and waits 360000 ms, which is six minutes.
                    var timer = new Timer(TimeSpan.FromMinutes(2).TotalMilliseconds * _timeoutMultiplier);
                    _notificationEvents.Add(notificationEvent.Id.ToString(), new Tuple<ConnectionInfo, NotificationEvent>(connectionInfo, notificationEvent));
                    lock (_timerLock)
                    {
                        _timers.Add(notificationEvent.Id.ToString(), timer);
                    }

                    // Fires once only. The Elapsed handler runs on a thread-pool thread and takes
                    // _eventLock itself.
                    timer.AutoReset = false;
                    timer.Elapsed += (sender, e) => TimerElapsed(notificationEvent.Id.ToString());
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// Handles a peer's announcement that an event was sent. It records the id, recomputes the
        /// role, and cancels any parked copy of the event along with its timer.
        /// </summary>
        public void InformNotificationRequested(string notificationEventId)
        {
            Logger.Log(LogType.MethodEntry, 1, "Received notification update from lead dispatcher for " + notificationEventId);
            lock (_eventLock)
            {
                _eventsFromLead.Add(new Tuple<string, DateTime>(notificationEventId, DateTime.Now));
                // Recomputing here undoes a role taken over in TimerElapsed: the node goes back to
                // whatever its endpoint position gives.
                UpdateLead();
                _notificationEvents.Remove(notificationEventId);
                StopTimer(notificationEventId);

                // Drops entries older than one hour, so the list is only trimmed when an
                // announcement arrives.
                _eventsFromLead = _eventsFromLead
                    .Where(o => DateTime.Now - o.Item2 <= TimeSpan.FromHours(1)).ToList();
            }
        }

        private void UpdateLead()
        {
            lock (_leadLock)
            {
                // Worked out in locals, so that a reader without the lock never sees a value before it is known.
                var isLead = true;
                var timeoutMultiplier = 1;
                try
                {
                    var hostname = Dns.GetHostName();

                    var hostIpAddresses = Dns.GetHostEntry(hostname)
                        .AddressList
                        .Select(a => a.ToString()).ToList();

                    // Adds the hostname alongside the IP addresses, so an endpoint written with
                    // the hostname can match too.
                    hostIpAddresses.Add(hostname);

                    var addresses =
                        ServiceEndpointCache.Singleton.GetAddresses(typeof(IDispatcherRuntime),
                            new ModuleInformation(ModuleInfo.System));
                    // The first endpoint that matches this host fixes the role. Index 0 becomes
                    // lead with multiplier 1, and index 1 gets multiplier 2. For example,
                    // endpoints A, B, C with this host at B give multiplier 2 and non-lead. No
                    // match, an empty list or an exception keeps the defaults: lead, with
                    // multiplier 1.
                    for (var i = 0; i < addresses.Count; i++)
                        if (DiscoveryHelper.MatchesHost(addresses[i].ToString(), hostIpAddresses.ToArray()))
                        {
                            timeoutMultiplier = i + 1;
                            isLead = 1 == timeoutMultiplier;
                            break;
                        }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, 0);
                }

                _timeoutMultiplier = timeoutMultiplier;
                _isLead = isLead;
                Logger.Log(LogType.Information, 0, _isLead == true ? "Dispatcher is the lead" : "Dispatcher is not the lead");
            }
        }

        private static void InvokeNotification(ConnectionInfo connectionInfo, NotificationEvent notificationEvent)
        {
            
            // The formatted connection text is used in both the dispatching log and any failure
            // log.
            var destinationAddress = string.Format(DispatcherStringResources.Message_EventLogConnectionDisplay, connectionInfo.ConnectionName, connectionInfo.ConnectionString);
            DispatcherLogger.LogNotification(DispatcherStringResources.Message_Dispatching,notificationEvent.AlarmEvent.UniqueAlarmId,
                notificationEvent.Id.ToString(), notificationEvent.StrategyInfo.BlockIdentifier, connectionInfo.ConnectionType, connectionInfo.ConnectionId,
                destinationAddress, notificationEvent.StrategyInfo.TacticName);
            
            // Picks a notifier runtime for this connection type in round-robin order and blocks
            // until the call completes.
            var notificationResponse = Invoker<INotifierRuntime, NotifierRuntimeClient>
                .TryInvokeRoundRobinAsync(notifier => notifier.PerformNotificationAsync(connectionInfo.ConnectionId, notificationEvent),
                    new ModuleInformation(ModuleInfo.System, connectionInfo.ConnectionType)).RunSync();

            // A failed call is only logged; the event is neither parked nor retried here.
            if (!notificationResponse.Succeeded)
                DispatcherLogger.LogNotificationError(DispatcherStringResources.Message_NotificationFailed, notificationEvent.AlarmEvent.UniqueAlarmId,
                    notificationEvent.Id.ToString(), notificationEvent.StrategyInfo.BlockIdentifier, connectionInfo.ConnectionType, connectionInfo.ConnectionId,
                    destinationAddress, string.Format(DispatcherStringResources.Error_UnableToNotify, connectionInfo.ConnectionType), notificationEvent.StrategyInfo.TacticName);
        }

        private static void InvokeInformNotificationRequested(string notificationEventId)
        {
            // Blocks until the call to all peer dispatchers has completed.
            Invoker<IDispatcherRuntime, DispatcherRuntimeClient>.TryInvokeAllPeersAsync(dispatcher => dispatcher.InformNotificationRequestedAsync(notificationEventId),
                new ModuleInformation(ModuleInfo.System, ModuleInfo.ModuleType)).RunSync();
        }

        /// <summary>
        /// Runs on the timer's thread when no announcement arrived within the standby wait.
        /// </summary>
        private void TimerElapsed(string notificationEventId)
        {
            Tuple<ConnectionInfo, NotificationEvent> notificationEvent;

            lock (_eventLock)
            {
                Logger.Log(LogType.Warning, 0, "Dispather Notifier Proxy Timer Elapsed - Lead Dispatcher may be unhealthy.");

                // The role is taken even when the event has already been removed, so later events
                // are sent at once. It lasts until the next announcement recomputes it.
                if( _isLead != true )
                {
                    Logger.Log(LogType.MethodEntry, 0, "Assuming Lead Dispatcher Role.");
                    _isLead = true;
                }

                // The event may already be gone if an announcement won the race for _eventLock; in
                // that case nothing is sent.
                _notificationEvents.TryGetValue(notificationEventId, out notificationEvent);

                if (notificationEvent != null)
                {
                    _notificationEvents.Remove(notificationEventId);
                    StopTimer(notificationEventId);
                }
            }

            // The notifier and the peers are called without the lock: their calls block, and a peer's call may wait on this lock.
            if (notificationEvent != null)
            {
                InvokeNotification(notificationEvent.Item1, notificationEvent.Item2);
                InvokeInformNotificationRequested(notificationEventId);
            }
        }

        /// <summary>
        /// Removes, stops and disposes the timer for an id. An id with no timer is a no-op, so
        /// calling this twice for the same id does no harm.
        /// </summary>
        private void StopTimer(string notificationEventId)
        {
            lock (_timerLock)
            {
                Timer timer;
                _timers.TryGetValue(notificationEventId, out timer);
                if (timer == null) return;

                _timers.Remove(notificationEventId);
                timer.Stop();
                timer.Dispose();
            }
        }
    }
}
