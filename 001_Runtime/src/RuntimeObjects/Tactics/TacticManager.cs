/*
 * Keeps at most one tactic per tactic id and owns the state those tactics share: a Barrier, a
 * renotification synchronizer and the list of connections their blocks reported as notified.
 * Tactics come from TacticFactory, are started on creation, and are removed and disposed from
 * their TacticStopped event once idle, while restart and stop requests run on the thread pool.
 * ReNotify resends to every recorded connection with the synchronizer paused. ExpireAlarm waits on
 * the barrier for running tactic workers before asking each notifier type to expire the alarm.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.NotifierRuntime;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationHandlers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;
using ModuleInfo = TELTATRA.Dispatcher.Business.ModuleInfo;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.Tactics
{
    internal class TacticManager : IDisposable
    {
        #region Data

        /// <summary>
        /// Starts with zero participants. Each running tactic worker adds one, and ExpireAlarm adds
        /// itself and waits for the rest.
        /// </summary>
        private Barrier _barrier;
        private object _notifiedConnectionsLock;
        private RenotificationSynchronizer _synchronizer;

        #endregion

        #region Properties

        internal ConcurrentDictionary<Guid, ITactic> Tactics { get; set; }
        public INotificationHelper NotificationHelper { get; set; } = new NotificationHelper();
        /// <summary>
        /// Shared by every tactic through AddNotifiedConnection and guarded by
        /// _notifiedConnectionsLock.
        /// </summary>
        private List<ConnectionInfo> _notifiedConnections;

        #endregion

        #region Constructors

        public TacticManager()
        {
            Initialize();
        }

        /// <summary>
        /// Reuses existing objects, re-initializes every tactic already held, and keeps the
        /// connection list as it is.
        /// </summary>
        public void Initialize()
        {
            if (_barrier == null)
                _barrier = new Barrier(0);

            if (_notifiedConnectionsLock == null)
                _notifiedConnectionsLock = new object();

            if (_synchronizer == null)
                _synchronizer = new RenotificationSynchronizer();
            else
                _synchronizer.Initialize();

            if (Tactics == null)
                Tactics = new ConcurrentDictionary<Guid, ITactic>();
            else
                foreach (ITactic tactic in Tactics.Values)
                    tactic.Initialize();

            if (_notifiedConnections == null)
                _notifiedConnections = new List<ConnectionInfo>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// An id already present is ignored. Creation failures, including a null result from the
        /// factory, are logged and the tactic is disposed.
        /// </summary>
        public void StartTactic(Guid tacticId, SynchronizedAlarmEvent alarmEvent, string strategyName, NotificationFilterCondition notificationFilterCondition)
        {
            Logger.LogTrace();

            if (Tactics.ContainsKey(tacticId))
                return;

            ITactic tactic = TacticFactory.CreateTactic(tacticId, strategyName, _barrier, AddNotifiedConnection, _synchronizer, notificationFilterCondition);
            if (tactic == null || !tactic.IsValid)
            {
                Logger.Log(LogType.ERROR, traceLoc: 0, message: $"Unable to create tactic with ID: {tacticId}.");
                tactic?.Dispose();
                return;
            }

            // Removes and disposes the entry for this id only if that entry is idle, so a tactic
            // that is busy again, for example after a restart, stays registered.
            tactic.TacticStopped += (sender, args) =>
            {
                // The barrier will automatically release when the thread terminates so we must remove the not busy tactic thread.
                if (Tactics.ContainsKey(tacticId) && Tactics.TryGetValue(tacticId, out var validTactic) && !validTactic.IsBusy)
                { 
                    Tactics.TryRemove(tacticId, out var removedTactic);
                    validTactic.Dispose();
                }
            };

            // A tactic that another thread has started for the same id in the meantime keeps running alone.
            if (Tactics.TryAdd(tacticId, tactic))
                tactic.Start(alarmEvent);
            else
                tactic.Dispose();
        }

        /// <summary>
        /// Queued to the thread pool, so the caller does not block on the tactic's state lock. An
        /// existing tactic is restarted in place; otherwise a new one is started.
        /// </summary>
        public void RestartTactic(Guid tacticId, SynchronizedAlarmEvent alarmEvent, string strategyName, NotificationFilterCondition notificationFilterCondition)
        {
            Logger.LogTrace();

            ThreadPool.QueueUserWorkItem(x =>
            {
                if (Tactics.TryGetValue(tacticId, out var tactic) && tactic != null)
                    tactic.Restart(alarmEvent);
                else
                    StartTactic(tacticId, alarmEvent, strategyName, notificationFilterCondition);
            });
        }

        /// <summary>
        /// Stop(0) does not wait for the worker to finish, and the callback runs even when no
        /// tactic is registered for the id.
        /// </summary>
        public void StopTactic(Guid tacticId, EventHandler callback = null)
        {
            Logger.LogTrace();
            ThreadPool.QueueUserWorkItem(x =>
            {
                if (Tactics.TryGetValue(tacticId, out var tactic) && tactic != null)
                    tactic.Stop(0);
                callback?.Invoke(null, EventArgs.Empty);
            });
        }

        /// <summary>
        /// A snapshot array is taken so the loop does not enumerate the dictionary it is emptying,
        /// and each tactic is disposed here rather than through its stop event.
        /// </summary>
        public void StopAllTactics()
        {
            Logger.LogTrace();

            // clearing the current tactic list.
            foreach (KeyValuePair<Guid, ITactic> tactic in Tactics.Where(tactic => tactic.Value != null).ToArray())
            {
                tactic.Value.Stop(0);
                tactic.Value.Dispose();
            }

            Tactics.Clear();
        }

        /// <summary>
        /// The synchronizer is paused for the whole resend and unpaused in finally, which also
        /// covers the early return on an empty list. One NotificationEvent is reused with a fresh
        /// Id per connection, and voice connections are skipped when shouldNotifyVoice is false.
        /// </summary>
        public void ReNotify(AlarmEvent alarmEvent, string strategyName, bool shouldNotifyVoice, NotificationFilterCondition notificationFilter)
        {
            Logger.LogTrace();

            try
            {
                _synchronizer.Pause();

                lock (_notifiedConnectionsLock)
                {
                    if (!_notifiedConnections.Any())
                        return;

                    NotificationEvent notifyEvent = new NotificationEvent(alarmEvent,
                        new StrategyInfo
                        {
                            StrategyName = strategyName,
                            BlockIdentifier = DispatcherStringResources.FriendlyName_ReNotify,
                            IsScheduleIgnored = true
                        });

                    foreach (ConnectionInfo info in _notifiedConnections)
                    {
                        Logger.Log(LogType.DISPATCHER, 0, "Checking if voice suppression for re-notification on acknowledged or terminal events is turned on");
                        if (!shouldNotifyVoice && info.ConnectionType is "Voice")
                        {
                            Logger.Log(LogType.DISPATCHER, 0, "Skipping Voice re-notification based on voice strategy setting to suppressed voice re-notification.");
                            continue;
                        }
                        try
                        {
                            // assigning a new guid to the re-notification event.
                            notifyEvent.Id = Guid.NewGuid();

                            string message = string.Format(DispatcherStringResources.Message_NotificationBlockBlockIdentifier, notifyEvent.StrategyInfo.BlockIdentifier);
                            EscalationInfo escalationInfo = new EscalationInfo { IsSynchronous = false, ConnectionInfo = info, CancellationToken = CancellationToken.None };
                            NotificationHelper.NotifyConnection(notifyEvent,
                                message,
                                connectionInfo =>
                                {

                                },
                                null, 
                                escalationInfo, 
                                notificationFilter);
                        }
                        catch(Exception e)
                        {
                            // A failure on one connection is logged and does not stop the others.
                            Logger.LogException(e); 
                        }
                    }
                }
            }
            finally
            {
                _synchronizer.Unpause();
            }
        }

        /// <summary>
        /// Deduplicates by ConnectionId, so the first ConnectionInfo recorded for an id is kept.
        /// </summary>
        public void AddNotifiedConnection(ConnectionInfo info)
        {
            lock (_notifiedConnectionsLock)
            {
                if (!_notifiedConnections.Any(c => c.ConnectionId == info.ConnectionId))
                    _notifiedConnections.Add(info);
            }
        }

        /// <summary>
        /// Adds itself as a participant and signals, so the wait ends once every other participant
        /// has signalled or been removed, which happens as tactic workers complete. A null barrier
        /// means the manager was disposed, and nothing is sent.
        /// </summary>
        public void ExpireAlarm(UniqueAlarmId alarmId)
        {
            Logger.Log(LogType.DISPATCHER, traceLoc: 0, message: "Expiring AlarmLifetimeId: " + alarmId.AlarmLifetimeId);
            if (_barrier == null)
                return;

            // block until all notifications are canceled
            _barrier.AddParticipant();
            // The wait's result is ignored, so expiry goes ahead after 30000 ms even if tactics
            // are still running.
            _barrier.SignalAndWait(millisecondsTimeout: 30000);

            // Sends one invocation per distinct connection type and blocks on each with RunSync
            // while holding the lock, so AddNotifiedConnection waits until all of them finish.
            lock (_notifiedConnectionsLock)
                foreach (var connectionType in _notifiedConnections.Select(conn => conn.ConnectionType).Distinct())
                    Invoker<INotifierRuntime, NotifierRuntimeClient>.TryInvokeAllAsync(client => client.ExpireAlarmAsync(alarmId), new ModuleInformation(ModuleInfo.System, connectionType, "", "")).RunSync();
        }

        /// <summary>
        /// Works like ExpireAlarm but without the barrier wait, so running tactics are not waited
        /// for.
        /// </summary>
        public void InvalidateAlarm(UniqueAlarmId alarmId)
        {
            Logger.Log(LogType.DISPATCHER, traceLoc: 0, message: "Invalidating AlarmLifetimeId: " + alarmId.AlarmLifetimeId);

            lock (_notifiedConnectionsLock)
                foreach (var connectionType in _notifiedConnections.Select(conn => conn.ConnectionType).Distinct())
                    Invoker<INotifierRuntime, NotifierRuntimeClient>.TryInvokeAllAsync(client => client.InvalidateAlarmAsync(alarmId), new ModuleInformation(ModuleInfo.System, connectionType, "", "")).RunSync();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the barrier is released; the tactics are not stopped or disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_barrier != null)
            {
                _barrier.Dispose();
                _barrier = null;
            }
        }

        #endregion
    }
}
