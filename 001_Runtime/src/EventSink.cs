/*
 * Receives alarm events, expirations and invalidations and passes each to the shared
 * StrategyInstanceManager. Dispatch and expiry are queued on the thread pool, so the caller
 * returns at once, and exceptions there are caught and logged. Invalidations run on the caller's
 * thread, so their exceptions reach the caller.
 */
using System;
using System.Threading;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.WCF;
using TELTATRA.Dispatcher.Log;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects.NotificationPolicies;

namespace TELTATRA.Dispatcher.Runtime
{
    internal class EventSink : IEventSink
    {
        #region

        private StrategyInstanceManager _strategyInstanceManager;

        public StrategyInstanceManager LocalStrategyInstanceManager
        {
            get => _strategyInstanceManager ?? (_strategyInstanceManager = StrategyInstanceManager.Singleton);
            set => _strategyInstanceManager = value;
        }

        public void DispatchEvent(Guid strategyId, AlarmEvent alarmEventData)
        {
            Logger.LogTrace(ConfigurationKeys.System);
            // The event is read here on the calling thread, so a null event throws to the caller
            // before anything is queued.
            Logger.Log(LogType.Debug, ConfigurationKeys.System, "Dispatching alarm id: " + alarmEventData.UniqueAlarmId.AlarmLifetimeId);
            // Queued work items can run concurrently and in any order, so two events sent in
            // sequence are not guaranteed to reach the manager in that order.
            ThreadPool.QueueUserWorkItem(x =>
            {
                try
                {
                    LocalStrategyInstanceManager.DispatchEvent(strategyId, alarmEventData);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, ConfigurationKeys.System);
                }
            });
        }

        public void ExpireAlarm(UniqueAlarmId alarmId)
        {
            Logger.LogTrace(ConfigurationKeys.System);
            ThreadPool.QueueUserWorkItem(x =>
            {
                try
                {
                    LocalStrategyInstanceManager.ExpireAlarm(alarmId);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, ConfigurationKeys.System);
                }
            });
        }

        /// <summary>
        /// Runs synchronously, unlike dispatch and expiry.
        /// </summary>
        public void InvalidateAllEvents(string sourceType, string subSystem, string minorSystem)
        {
            LocalStrategyInstanceManager.InvalidateAllSourceEvents(sourceType, subSystem, minorSystem);
        }

        public void InvalidateEvent(UniqueAlarmId alarmId)
        {
            LocalStrategyInstanceManager.InvalidateEvent(alarmId);
        }
        #endregion
    }
}
