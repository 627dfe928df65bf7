namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BusinessCore.Helpers;
    using BusinessCore.Interfaces;
    using BusinessCore.MessageData;
    using Broadcasting;
    using Business.Resources;
    using Business.ValueObjects;
    using Helpers;
    using Log;

    /// <summary>
    ///     Singleton class that holds strategies in memory.
    /// </summary>
    public class StrategyInstanceManager : IDisposable
    {
        /// <summary>
        ///     Static reference to meant to be the singleton instance.
        /// </summary>
        private static readonly StrategyInstanceManager _instance = new StrategyInstanceManager();

        /// <summary>
        ///     Backing field for the DispatcherLogger property.
        /// </summary>
        private IDispatcherLogger _dispatcherLogger;

        /// <summary>
        ///     Backing field for the Logger property.
        /// </summary>
        private ILogger _logger;

        /// <summary>
        ///     Collection of all Executing Strategies running in the DispatcherApplicationLayer.
        /// </summary>
        private SynchronizedStrategyInstanceCollection _strategies;

        /// <summary>
        ///     Prevents a default instance of the <see cref="StrategyInstanceManager" /> class from being created.
        /// </summary>
        private StrategyInstanceManager()
        {
            // The DispatcherLogger is created on first use inside Initialize, and the collection
            // is built with that same instance.
            Initialize();
        }

        /// <summary>
        ///     Gets the singleton instance for the class.
        /// </summary>
        public static StrategyInstanceManager Singleton => _instance;

        /// <summary>
        /// Gets or sets the broadcast manager.
        /// </summary>
        /// <value>The broadcast manager.</value>
        public IBroadcastManager BroadcastManager { get; set; } = Broadcasting.BroadcastManager.Singleton;

        /// <summary>
        ///     Gets or sets the dispatcher logger.
        /// </summary>
        /// <value>The dispatcher logger.</value>
        public IDispatcherLogger DispatcherLogger
        {
            // Created on first read, so Initialize and the collection share one logger unless one
            // was assigned beforehand.
            get => _dispatcherLogger ?? (_dispatcherLogger = new DispatcherLogger());
            set => _dispatcherLogger = value;
        }

        /// <summary>
        ///     Gets or sets the logger.
        /// </summary>
        /// <value>The logger.</value>
        public ILogger Logger
        {
            // Created on first read. The setter lets a different logger be supplied, while reads
            // stay limited to this class and subclasses.
            protected get => _logger ?? (_logger = new RuntimeLogger());
            set => _logger = value;
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid => _strategies != null;

        /// <summary>
        ///     Gets the strategies collection.
        /// </summary>
        /// <value>The strategies.</value>
        public SynchronizedStrategyInstanceCollection Strategies => _strategies;

        /// <summary>
        /// Tries the get at.
        /// </summary>
        /// <param name="id">The unique alarm ID.</param>
        /// <param name="strat">The strategy instance.</param>
        /// <returns><c>true</c> if a strategy instance exists with the specified unique alarm ID, otherwise <c>false</c>.</returns>
        internal bool TryGetAt(UniqueAlarmId id, out StrategyInstance strat)
        {
            strat = null;
            return false;
        }

        /// <summary>
        ///     Receives alarm events from the DispatcherWorkQueue and passes to StrategyInCollection.Update()
        /// </summary>
        /// <param name="strategyId">Proper Dispatcher-level Guid.</param>
        /// <param name="alarmEventData">Should be a populated AlarmEventData object.</param>
        public void DispatchEvent(Guid strategyId, AlarmEvent alarmEventData)
        {
            // Serializing the event can throw. The fallback still records which strategy the event
            // was for, so logging never stops the dispatch.
            try
            {
                Logger.Log(LogType.INF, string.Format("Dispatching Event to Strategy with ID [{0}]{1}Event Data:{2}{3}", strategyId, Environment.NewLine, Environment.NewLine, SerializationHelper.SerializeToHumanReadable(alarmEventData)));
            }
            catch (Exception)
            {
                Logger.Log(LogType.INF, $"Dispatching Event to Strategy with ID {strategyId}");
            }

            try
            {
                // A null event is logged and dropped, and no strategy is created or updated.
                if (alarmEventData == null)
                {
                    Logger.Log(LogType.ERR, string.Format("Source Module attempted to DispatchEvent with null alarmEventData{0}StrategyId: {1}{0}", Environment.NewLine, strategyId));
                    return;
                }

                // Keyed by the event's own UniqueAlarmId, so every event for one alarm reaches the
                // same strategy instance.
                _strategies.Update(alarmEventData.UniqueAlarmId, strategyId, alarmEventData);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the caller never sees an exception from
                // dispatch.
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Alarm IDs with no executing strategy are skipped, and nothing is subscribed once the
        /// collection has been released.
        /// </summary>
        public void SubscribeRenotifications(ConnectionInfo connection, IEnumerable<UniqueAlarmId> alarmIds)
        {
            foreach (var alarmId in alarmIds)
            {
                StrategyInstance inst = null;
                Strategies?.TryGetAt(alarmId, out inst);
                inst?.SubscribeRenotifications(connection);
            }
        }

        /// <summary>
        ///     Receives alarm expiration requests from the DispatcherWorkQueue and passes them to the strategy collection.
        /// </summary>
        /// <param name="id">The unique alarm ID.</param>
        public void ExpireAlarm(UniqueAlarmId id)
        {
            Logger.Log(LogType.INF, $"Expiring Alarm with ID: {id}");

            try
            {
                // This only queues the request. The strategy sees the expiry on a later timer
                // pass, at least 5 seconds after this call.
                _strategies.ExpireAlarm(id);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        ///     Initializes this instance.  Note that this is separate from the constructor so that the service can be restarted
        ///     if something happens.
        /// </summary>
        public void Initialize()
        {
            // Runs on every call, including a restart, before the collection is built or reused.
            DispatcherLogger.MarkAllStrategiesArchivable();

            // An existing collection is kept on restart, so strategies that are already running
            // survive it.
            if (_strategies == null)
            {
                _strategies = new SynchronizedStrategyInstanceCollection(DispatcherLogger);
            }

            Logger.Log(LogType.INF, _strategies.IsValid ? "Strategies are Valid" : "Strategies are Invalid");

            // Once each: Initialize runs again on a restart.
            StandbyStateManager.Singleton.ResetRequested -= HandleResetRequested;
            StandbyStateManager.Singleton.StandbyStateChange -= HandleStandbyStateChange;
            StandbyStateManager.Singleton.ResetRequested += HandleResetRequested;
            StandbyStateManager.Singleton.StandbyStateChange += HandleStandbyStateChange;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="StrategyInstanceManager" /> class.
        /// </summary>
        public StrategyInstanceManager(IDispatcherLogger dispatcherLogger = null)
        {
            if (dispatcherLogger != null)
            {
                // Set before Initialize, so the collection is built with this logger rather than a
                // default one.
                DispatcherLogger = dispatcherLogger;
            }

            Initialize();
        }

        #region IDispose implementation
        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        #endregion

        public void Stop()
        {
            // Unlike Dispose, this keeps the collection and its timers, and ends every strategy
            // with the shutdown reason.
            _strategies?.TerminateAllStrategies(DispatcherStringResources.Notification_DispatcherShutdown);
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

            // Unsubscribed first, so later reset or standby events no longer call into this
            // instance, whose collection is released below.
            StandbyStateManager.Singleton.ResetRequested -= HandleResetRequested;
            StandbyStateManager.Singleton.StandbyStateChange -= HandleStandbyStateChange;

            if (_strategies == null)
            {
                return;
            }

            _strategies.Dispose();
            // Leaves IsValid false and turns the null-conditional calls below into no-ops.
            _strategies = null;
        }

       
        public void InvalidateAllSourceEvents(string sourceType, string subSystem, string linkName)
        {
            _strategies?.InvalidateAllSourceEvents(sourceType, subSystem, linkName);
        }


        public void InvalidateEvent(UniqueAlarmId id)
        {
            _strategies?.InvalidateEvent(id);
        }

        

        /// <summary>
        ///     Handles the reset requested by the StandbyStateManager: every strategy is terminated.
        /// </summary>
        private void HandleResetRequested(object sender, EventArgs args)
        {
            _strategies.TerminateAllStrategies(Business.Resources.DispatcherStringResources.Message_StandbyActiveTransition);
        }

        /// <summary>
        ///     Handles the standby state change event from the StandbyStateManager.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="isActive"></param>
        private void HandleStandbyStateChange(Object sender, bool isActive)
        {
            var broadcasts = new List<Broadcast>();
            // NotifyStandbyState takes the standby flag, which is the inverse of isActive.
            var standby = !isActive;
            
            // When the Dispatcher is active, send the current alarms; on standby, send an empty list.
            if (!standby)
            {
                broadcasts = _strategies.GetSnapshot();
            }

            BroadcastManager.NotifyStandbyState(broadcasts, standby);
        }
    }
}
