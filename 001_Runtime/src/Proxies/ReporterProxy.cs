/*
 * Decides which dispatcher pushes each report, using the same lead-and-standby scheme as the
 * notification path. The first dispatcher endpoint that matches this host leads and pushes at
 * once. The others park the report behind a one-shot timer whose length grows with their position.
 * A peer's announcement cancels the parked report; an expired timer makes this node take the lead
 * and push the report itself. The push and the peer announcement are started but not awaited.
 * Locks are taken as _lock first, then _leadLock or _timerLock.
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
using TELTATRA.Dispatcher.Runtime.DispatcherRt;
using TELTATRA.Dispatcher.Runtime.ReportingRuntime;
using ModuleInfo = TELTATRA.Dispatcher.Business.ModuleInfo;

namespace TELTATRA.Dispatcher.Runtime.Proxies
{
    internal class ReporterProxy : IReporterProxy
    {
        /// <summary>
        /// 1 for the first listed dispatcher, 2 for the second and so on; multiplies the two-minute
        /// standby wait.
        /// </summary>
        private int _timeoutMultiplier = 1;
        /// <summary>
        /// Parked reports keyed by report event id, each with its connection and report id.
        /// </summary>
        private readonly Dictionary<string, Tuple<ConnectionInfo, Guid>> _reportEvents;
        /// <summary>
        /// One timer per parked id, with the same keys as _reportEvents. Guarded by _timerLock.
        /// </summary>
        private readonly Dictionary<string, Timer> _timers;
        /// <summary>
        /// Report event ids announced by a peer, with their arrival time. Entries older than an
        /// hour are dropped on each announcement.
        /// </summary>
        private List<Tuple<string, DateTime>> _eventsFromLead;

        private static readonly ReporterProxy _instance = new ReporterProxy();
        private static readonly object _lock = new object();
        private static readonly object _leadLock = new object();
        private static readonly object _timerLock = new object();

        public static ReporterProxy Singleton
        {
            get { return _instance; }
        }

        /// <summary>
        /// Null until the first PushReport or an announcement calls UpdateLead.
        /// </summary>
        private bool? _isLead;

        private ReporterProxy()
        {
            _reportEvents = new Dictionary<string, Tuple<ConnectionInfo, Guid>>();
            _timers = new Dictionary<string, Timer>();
            _eventsFromLead = new List<Tuple<string, DateTime>>();
        }

        public void PushReport(ConnectionInfo connectionInfo, Guid reportId, string reportEventId)
        {
            if (_isLead == null)
                UpdateLead();

            if (_isLead == true)
            {
                Logger.Log(LogType.MethodEntry, 1, "Dispatcher will perform push report of " + reportEventId + " as lead");
                InvokePushReport(connectionInfo, reportId, reportEventId);
                InvokeInformPushReportRequested(reportEventId);
                return;
            }

            Logger.Log(LogType.MethodEntry, 1, "Dispatcher will prepare report " + reportEventId + " as non-lead");

            lock (_lock)
            {
                // Skips ids that are already parked or already announced, so a duplicate call
                // never starts a second timer.
                if (!_reportEvents.ContainsKey(reportEventId) &&
                    _eventsFromLead.All(o => o.Item1 != reportEventId))
                {
                    // For example, a node in fourth place waits 4 × 120000 ms, which is eight
                    // minutes, before pushing the report itself.
                    var timer = new Timer(TimeSpan.FromMinutes(2).TotalMilliseconds * _timeoutMultiplier);
                    _reportEvents.Add(reportEventId, new Tuple<ConnectionInfo, Guid>(connectionInfo, reportId));
                    lock (_timerLock)
                    {
                        _timers.Add(reportEventId, timer);
                    }

                    timer.AutoReset = false;
                    // The lambda captures reportEventId, so the handler knows which parked report
                    // expired.
                    timer.Elapsed += (sender, e) => TimerElapsed(reportEventId);
                    timer.Start();
                }
            }
        }

        public void InformPushReportRequested(string reportEventId)
        {
            Logger.Log(LogType.MethodEntry, 1, "Received push report update from lead dispatcher for " + reportEventId);
            lock (_lock)
            {
                _eventsFromLead.Add(new Tuple<string, DateTime>(reportEventId, DateTime.Now));
                // Resets any lead role taken in TimerElapsed back to the one computed from the
                // endpoint list.
                UpdateLead();
                _reportEvents.Remove(reportEventId);
                StopTimer(reportEventId);

                // Drops entries older than one hour.
                _eventsFromLead = _eventsFromLead
                    .Where(o => DateTime.Now - o.Item2 <= TimeSpan.FromHours(1)).ToList();
            }
        }

        /// <summary>
        /// Same election as the notifier path, but with state of its own. This node's index in the
        /// dispatcher endpoint list sets the multiplier; index 0 or no match makes it lead, and an
        /// exception leaves it lead with multiplier 1.
        /// </summary>
        public void UpdateLead()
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

                    hostIpAddresses.Add(hostname);

                    var addresses =
                        ServiceEndpointCache.Singleton.GetAddresses(typeof(IDispatcherRuntime),
                            new ModuleInformation(ModuleInfo.System));
                    // Example: this host matching the second of three endpoints gives multiplier 2
                    // and non-lead.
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
                Logger.Log(LogType.Information, 0, _isLead == true ? "Dispatcher is the reporting lead" : "Dispatcher is not the reporting lead");
            }
        }

        private static void InvokePushReport(ConnectionInfo connectionInfo, Guid reportId, string reportEventId)
        {
            // The returned task is not awaited, so this method returns without waiting for the
            // push or checking its outcome.
            Invoker<IReportingRuntime, ReportingRuntimeClient>.TryInvokePreferredAsync(
                reportingClient => reportingClient.PushReportAsync(reportEventId, reportId, connectionInfo.ConnectionId, connectionInfo.ConnectionType),
                new ModuleInformation(ModuleInfo.System, ""));
        }

        private static void InvokeInformPushReportRequested(string reportEventId)
        {
            // Also not awaited; the call to the peers runs on after this method returns.
            Invoker<IDispatcherRuntime, DispatcherRuntimeClient>.TryInvokeAllPeersAsync(dispatcher => dispatcher.InformReportPushRequestedAsync(reportEventId),
                new ModuleInformation(ModuleInfo.System, ModuleInfo.ModuleType));
        }

        /// <summary>
        /// Runs on a timer thread after the standby wait. The push and the announcement are started
        /// while _lock is held, but since neither is awaited, the lock is not kept until they
        /// finish.
        /// </summary>
        public void TimerElapsed(string reportEventId)
        {
            lock (_lock)
            {
                Logger.Log(LogType.Warning, 0, "Dispather Reporter Proxy Timer Elapsed - Lead Dispatcher may be unhealthy.");

                Tuple<ConnectionInfo, Guid> reportEvent;

                // Takes the lead role even if the report was already handled; the next
                // announcement recomputes it.
                if (_isLead != true)
                {
                    Logger.Log(LogType.MethodEntry, 0, "Assuming Lead Dispatcher Role for Reporting.");
                    _isLead = true;
                }

                _reportEvents.TryGetValue(reportEventId, out reportEvent);

                // Null when an announcement got here first; then nothing is pushed.
                if (reportEvent != null)
                {
                    _reportEvents.Remove(reportEventId);
                    StopTimer(reportEventId);
                    InvokePushReport(reportEvent.Item1, reportEvent.Item2, reportEventId);
                    InvokeInformPushReportRequested(reportEventId);
                }
            }
        }

        /// <summary>
        /// Removes, stops and disposes the timer for an id; an id with no timer is a no-op.
        /// </summary>
        public void StopTimer(string reportEventId)
        {
            lock (_timerLock)
            {
                Timer timer;
                _timers.TryGetValue(reportEventId, out timer);
                if (timer == null) return;

                _timers.Remove(reportEventId);
                timer.Stop();
                timer.Dispose();
            }
        }
    }
}
