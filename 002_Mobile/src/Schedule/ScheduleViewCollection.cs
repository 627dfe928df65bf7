/*
 * Fills a read-only list of schedule views from a remote dispatcher service, called through
 * Invoker with ModuleInfo.System as the module information. Three fetch overloads load all
 * schedules, schedules by id, or one page of schedules. Each one checks that the call succeeded
 * and that its result is not null. On failure it logs a fatal message and returns, so no items are
 * loaded. On success it passes the DTOs to LoadFromDTOs. Searching by criteria throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla.Serialization;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Resources;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Dispatcher.Business.Schedule;
using TELTATRA.Notifier.Mobile.Business.DispatcherService;

namespace TELTATRA.Dispatcher.Business.Schedule
{
    [Serializable]
    public class ScheduleViewCollection : Win911ReadOnlyListBase<ScheduleViewCollection, ScheduleView>
    {
        protected override async Task PerformFetch()
        {
            var result = await Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
                async (service) => await service.FetchAllSchedulesAsync(),
                new BusinessCore.MessageData.ModuleInformation(ModuleInfo.System, "", "", ""));

            // A failed call and a null array are handled the same way, and no exception reaches
            // the caller.
            if (!result.Succeeded || result.Result == null)
            {
                Logger.Log(LogType.Fatal, 0, "Unable to fetch all schedules");
                return;
            }

            // LoadFromDTOs is given an object array, so each DTO is cast to object before the
            // array is built.
            await LoadFromDTOs(result.Result.Select(o => (object)o).ToArray());
        }

        protected override async Task PerformFetch(IEnumerable<Guid> ids)
        {
            // The ids are enumerated once into an array, because the service call takes Guid[].
            var result = await Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
                async (service) => await service.FetchSchedulesAsync(ids.ToArray()),
                new BusinessCore.MessageData.ModuleInformation(ModuleInfo.System, "", "", ""));

            if (!result.Succeeded || result.Result == null)
            {
                Logger.Log(LogType.Fatal, 0, "Unable to fetch schedule");
                return;
            }

            await LoadFromDTOs(result.Result.Select(o => (object)o).ToArray());
        }

        protected override async Task PerformFetch(PagedCriteria criteria)
        {
            // Page and page size are passed to the service unchecked.
            var result = await Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
                async (service) => await service.FetchSchedulesPageAsync(criteria.Page, criteria.PageSize),
                new BusinessCore.MessageData.ModuleInformation(ModuleInfo.System, "", "", ""));

            if (!result.Succeeded || result.Result == null)
            {
                Logger.Log(LogType.Fatal, 0, "Unable to fetch schedule");
                return;
            }

            await LoadFromDTOs(result.Result.Select(o => (object)o).ToArray());
        }

        protected override Task PerformFetch(SearchCriteria<ScheduleView> criteria)
        {
            // The list loads only through the remote service, so search criteria are rejected.
            throw new NotSupportedException(StringResources.Error_MethodNotSupportedForRemoteObjects);
        }
    }
}
