/*
 * Resolves a tactic block from its category string and id by sending the call to the singleton
 * cache that holds blocks of that category. FetchBlock reads through each cache's GetItem, while
 * RefreshBlock awaits RefreshItem on the same cache. Both methods share one mapping of seventeen
 * category strings, so a new category has to be added to both switches.
 */
using System;
using System.Threading.Tasks;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Runtime.Cache.BlockCaches;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects
{
	public class BlockBaseFactory : IBlockBaseFactory
	{
		/// <summary>
		/// Category matching is an exact, case-sensitive string comparison: "Delay" reaches
		/// DelayBlockCache, while "delay" or a null category falls to the default branch. The id is
		/// passed on unchanged, and whatever GetItem returns for it comes back as is.
		/// </summary>
		public ITacticBlock FetchBlock(Guid id, string category)
		{
			switch (category)
			{
				case "Ack":
					return AckBlockCache.Singleton.GetItem(id);
				case "AckDecision":
					return AckDecisionBlockCache.Singleton.GetItem(id);
				case "ActiveDecision":
					return ActiveDecisionBlockCache.Singleton.GetItem(id);
				case "Comment":
					return CommentBlockCache.Singleton.GetItem(id);
				case "Delay":
					return DelayBlockCache.Singleton.GetItem(id);
				case "End":
					return EndBlockCache.Singleton.GetItem(id);
				case "LabelDecision":
					return LabelDecisionBlockCache.Singleton.GetItem(id);
				case "Loop":
					return LoopBlockCache.Singleton.GetItem(id);
				case "Notification":
					return NotificationBlockCache.Singleton.GetItem(id);
				case "NotifyAll":
					return NotifyAllBlockCache.Singleton.GetItem(id);
				case "ReportAll":
					return ReportAllBlockCache.Singleton.GetItem(id);
				case "Report":
					return ReportBlockCache.Singleton.GetItem(id);
				case "ScheduleDecision":
					return ScheduleDecisionBlockCache.Singleton.GetItem(id);
				case "SeverityDecision":
					return SeverityDecisionBlockCache.Singleton.GetItem(id);
				case "Start":
					return StartBlockCache.Singleton.GetItem(id);
				case "SubTactic":
					return SubTacticBlockCache.Singleton.GetItem(id);
				case "TimespanDecision":
					return TimespanDecisionBlockCache.Singleton.GetItem(id);
				default:
					// Any category outside the seventeen listed throws ArgumentException with a
					// localized message instead of returning null, so callers can tell an unknown
					// category from a cache result.
					throw new ArgumentException(DispatcherStringResources.Exception_UnknownBlockCategory);
			}
		}

		/// <summary>
		/// Routes the same way as FetchBlock but awaits RefreshItem on the matched cache. An
		/// unknown category throws before any cache is touched, and because the method is async,
		/// the exception surfaces when the returned task is awaited.
		/// </summary>
		public async Task<ITacticBlock> RefreshBlock(Guid id, string category)
		{
			switch (category)
			{
				case "Ack":
					return await AckBlockCache.Singleton.RefreshItem(id);
				case "AckDecision":
					return await AckDecisionBlockCache.Singleton.RefreshItem(id);
				case "ActiveDecision":
					return await ActiveDecisionBlockCache.Singleton.RefreshItem(id);
				case "Comment":
					return await CommentBlockCache.Singleton.RefreshItem(id);
				case "Delay":
					return await DelayBlockCache.Singleton.RefreshItem(id);
				case "End":
					return await EndBlockCache.Singleton.RefreshItem(id);
				case "LabelDecision":
					return await LabelDecisionBlockCache.Singleton.RefreshItem(id);
				case "Loop":
					return await LoopBlockCache.Singleton.RefreshItem(id);
				case "Notification":
					return await NotificationBlockCache.Singleton.RefreshItem(id);
				case "NotifyAll":
					return await NotifyAllBlockCache.Singleton.RefreshItem(id);
				case "ReportAll":
					return await ReportAllBlockCache.Singleton.RefreshItem(id);
				case "Report":
					return await ReportBlockCache.Singleton.RefreshItem(id);
				case "ScheduleDecision":
					return await ScheduleDecisionBlockCache.Singleton.RefreshItem(id);
				case "SeverityDecision":
					return await SeverityDecisionBlockCache.Singleton.RefreshItem(id);
				case "Start":
					return await StartBlockCache.Singleton.RefreshItem(id);
				case "SubTactic":
					return await SubTacticBlockCache.Singleton.RefreshItem(id);
				case "TimespanDecision":
					return await TimespanDecisionBlockCache.Singleton.RefreshItem(id);
				default:
					throw new ArgumentException(DispatcherStringResources.Exception_UnknownBlockCategory);
			}
		}
	}
}
