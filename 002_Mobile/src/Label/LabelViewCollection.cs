/*
 * A read-only list of LabelView items filled from the dispatcher service in three ways: all
 * labels, a set of ids, or one page. Each fetch calls the matching service operation through
 * Invoker with system module information. It converts the returned DTO array to object[] and
 * passes it to LoadFromDTOs. A failed call or a null array leaves the list unchanged. Fetching by
 * search criteria throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Csla.Data;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.Resources;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Notifier.Mobile.Business;
using TELTATRA.Notifier.Mobile.Business.DispatcherService;

namespace TELTATRA.Dispatcher.Business.Label
{
	[Serializable]
	public class LabelViewCollection : Win911ReadOnlyListBase<LabelViewCollection, LabelView>
	{
		protected override async Task PerformFetch()
		{
			var result = await Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
				client =>
				{
					return client.FetchAllLabelsAsync();
				}, new ModuleInformation(ModuleInfo.System));

			if (result.Succeeded && result.Result != null)
				await LoadFromDTOs(result.Result.Select(o => (object)o).ToArray());
		}

		protected override async Task PerformFetch(IEnumerable<Guid> ids)
		{
			var result = await Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
				client =>
				{
					// ids is turned into an array because the service contract takes Guid[].
					return client.FetchLabelsAsync(ids.ToArray());
				}, new ModuleInformation(ModuleInfo.System));

			if (result.Succeeded && result.Result != null)
				await LoadFromDTOs(result.Result.Select(o => (object)o).ToArray());
		}

		protected override async Task PerformFetch(PagedCriteria criteria)
		{
			var result = await Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
				client =>
				{
					// Page and PageSize are passed unchanged as pageNumber and pageRows.
					return client.FetchLabelsPageAsync(criteria.Page, criteria.PageSize);
				}, new ModuleInformation(ModuleInfo.System));

			if (result.Succeeded && result.Result != null)
				await LoadFromDTOs(result.Result.Select(o => (object)o).ToArray());
		}

		protected override Task PerformFetch(SearchCriteria<LabelView> criteria)
		{
			// Unlike the single-item LabelView, this takes its message text from string resources.
			throw new NotSupportedException(StringResources.Error_MethodNotSupportedForRemoteObjects);
		}
	}
}
