/*
 * Keeps runtime caches in step with configuration-change notifications for schedules, connections,
 * notification policies, basic tactics and tactics. Additions and updates are handed to
 * Run.BackgroundAfterDelay, keyed by the item's id, so a burst of updates can be delayed. Removals
 * delete from the cache immediately. A tactic refresh also refreshes each of its blocks through
 * the block factory. All collaborators are settable properties that default to shared singletons.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.Dispatcher.Business.BasicTactic;
using TELTATRA.Dispatcher.Business.NotificationPolicy;
using TELTATRA.Dispatcher.Business.Tactic;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;
using TELTATRA.Dispatcher.Runtime.Helpers;
using TELTATRA.Dispatcher.Runtime.RuntimeObjects;

namespace TELTATRA.Dispatcher.Runtime
{
    public class DispatcherConfiguration : IDispatcherConfiguration
    {
        /// <summary>
        /// These defaults are the shared singletons the rest of the runtime uses, so a cache
        /// refreshed here is the same one other code reads.
        /// </summary>
        public IOffDutyManager OffDutyManager { get; set; } = Helpers.OffDutyManager.Singleton;
        public IOnDutyManager OnDutyManager { get; set; } = Helpers.OnDutyManager.Singleton;
        public ILogger Logger { get; set; } = new RuntimeLogger();

        public ICacheExtension<IStrategy> NotificationPolicyCache { get; set; } =
            Cache.NotificationPolicyCache.Singleton;

        public ICacheExtension<IBasicTactic> BasicTacticCache { get; set; } = Cache.BasicTacticCache.Singleton;

        public ICacheExtension<ITacticBusinessObject> TacticCache { get; set; } = Cache.TacticCache.Singleton;
        public IBlockBaseFactory BlockBaseFactory { get; set; } = new BlockBaseFactory();

        /// <summary>
        /// Being async void, the caller regains control at the first await and cannot observe
        /// completion. The trace entry is written only after the awaited BackgroundAfterDelay call
        /// returns.
        /// </summary>
        public async void ScheduleUpdated(Guid scheduleId)
        {
            // An empty schedule id is ignored and leaves the duty managers and the schedule cache
            // untouched.
            if (scheduleId.IsEmpty())
            {
                return;
            }

            // Both duty managers drop the schedule at once, ahead of the delayed cache refresh.
            OnDutyManager.RemoveSchedule(scheduleId);
            OffDutyManager.RemoveSchedule(scheduleId);

            // Want this one to be delayable in cases such as multiple schedules being updated at once
            await Run.BackgroundAfterDelay(async () =>
            {
                await Cache.ScheduleCache.Singleton.RefreshItem(scheduleId);
            }, scheduleId);

            Logger.Log(LogType.Trace, ConfigurationKeys.System, $"Reset OnDuty and OffDuty status for schedule id: {scheduleId}");
        }

        public void ConnectionUpdated(string connectionId, string connectionType)
        {
            Logger.LogTrace();
            if (string.IsNullOrEmpty(connectionId))
            {
                return;
            }

            // The reset is started on the thread pool and not awaited, so this method returns
            // before the connection has been reset.
            Task.Run(() => { ConnectionProvider.Singleton.ResetConnection(connectionId, connectionType); });
        }

        public async Task NotificationPolicyAddedOrUpdated(Guid notificationPolicyId)
        {
            Logger.LogTrace();
            if (notificationPolicyId.IsEmpty())
            {
                return;
            }

            // Want these to be delayable in cases of multiple updates
            await Run.BackgroundAfterDelay(async () => { await NotificationPolicyCache.RefreshItem(notificationPolicyId); }, notificationPolicyId);
        }

        public async Task NotificationPolicyRemoved(Guid notificationPolicyId)
        {
            Logger.LogTrace();
            if (notificationPolicyId.IsEmpty())
            {
                return;
            }

            // A removal bypasses the delay and deletes the entry at once; the awaited completed
            // task only gives the async method something to await.
            NotificationPolicyCache.DeleteItem(notificationPolicyId);
            await Task.CompletedTask;
        }

        public async Task BasicTacticAddedOrUpdated(Guid basicTacticId)
        {
            Logger.LogTrace();
            if (basicTacticId.IsEmpty())
            {
                return;
            }

            await Run.BackgroundAfterDelay(async () => { await BasicTacticCache.RefreshItem(basicTacticId); }, basicTacticId);
        }

        public async Task BasicTacticRemoved(Guid basicTacticId)
        {
            Logger.LogTrace();
            if (basicTacticId.IsEmpty())
            {
                return;
            }

            BasicTacticCache.DeleteItem(basicTacticId);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Unlike the other handlers, the tactic handlers do not check for an empty id.
        /// </summary>
        public async Task TacticAddedOrUpdated(Guid tacticId)
        {
            Logger.LogTrace();

            // Want these to be delayed in case of multiple items added/updated simultaneously
            await Run.BackgroundAfterDelay(async () => { await TacticUpdated(tacticId); }, tacticId);
        }

        /// <summary>
        /// The tactic is reloaded first, so the block list is current. Its blocks are then
        /// refreshed one at a time, each awaited before the next.
        /// </summary>
        private async Task TacticUpdated(Guid tacticId)
        {
            var tactic = await TacticCache.RefreshItem(tacticId);
            foreach (var blockInfo in tactic.Blocks)
            {
                await BlockBaseFactory.RefreshBlock(blockInfo.BlockId, blockInfo.BlockCategory);
            }
        }

        public async Task TacticRemoved(Guid tacticId)
        {
            Logger.LogTrace();
            TacticCache.DeleteItem(tacticId);
            await Task.CompletedTask;
        }
    }
}
