using System;
using System.Collections.Generic;
using System.Linq;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Notifier.Mobile.Business.ReportingService;

namespace TELTATRA.Notifier.Mobile.Business.GeneralReport
{
    /// <summary>
    /// A read-only list of general report views, filled from the reporting service.
    /// </summary>
    [Serializable]
    public class GeneralReportViewCollection : Win911ReadOnlyListBase<GeneralReportViewCollection, GeneralReportView>
    {
        protected override async System.Threading.Tasks.Task PerformFetch()
        {
            var outcome = await Invoker<ReportingService.IReportingService, ReportingService.ReportingServiceClient>.TryInvokePreferredAsync(client => client.FetchAllGeneralReportsAsync(), new ModuleInformation(ModuleInfo.System, "", "", ""));
            // A failed call or a null result leaves the list empty; nothing is logged or thrown
            // here.
            if (outcome.Succeeded && outcome.Result != null)
            {
                await LoadDtos(outcome.Result);
            }
        }

        protected override async System.Threading.Tasks.Task PerformFetch(IEnumerable<Guid> ids)
        {
            var outcome = await Invoker<ReportingService.IReportingService, ReportingService.ReportingServiceClient>.TryInvokePreferredAsync(client => client.FetchGeneralReportsAsync(ids.ToArray()), new ModuleInformation(ModuleInfo.System, "", "", ""));
            if (outcome.Succeeded && outcome.Result != null)
            {
                await LoadDtos(outcome.Result);
            }
        }

        protected override async System.Threading.Tasks.Task PerformFetch(PagedCriteria criteria)
        {
            // Page and page size go to the service unchecked.
            var outcome = await Invoker<ReportingService.IReportingService, ReportingService.ReportingServiceClient>.TryInvokePreferredAsync(client => client.FetchGeneralReportsPageAsync(criteria.Page, criteria.PageSize), new ModuleInformation(ModuleInfo.System, "", "", ""));
            if (outcome.Succeeded && outcome.Result != null)
            {
                await LoadDtos(outcome.Result);
            }
        }

        protected override System.Threading.Tasks.Task PerformFetch(SearchCriteria<GeneralReportView> criteria)
        {
            // Searching by criteria is not available; use the full, id or paged fetch.
            throw new NotSupportedException("This method is currently not supported for remote objects.");
        }

        private async System.Threading.Tasks.Task LoadDtos(IEnumerable<GeneralReportDto> reportDtos)
        {
            if (reportDtos == null)
            {
                return;
            }

            // Read-only and list-changed events are lifted for the load and put back to their
            // earlier values afterwards, so Add is allowed and no per-item notification is raised.
            var oldRaiseListChangedEvents = RaiseListChangedEvents;
            var oldIsReadOnly = IsReadOnly;
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // Null entries in the result are skipped.
            foreach (var reportDto in reportDtos.Where(reportDto => reportDto != null))
            {
                var outcome = await Win911ReadOnlyBase<GeneralReportView>.CreateFromDto(reportDto);
                Add(outcome.ValidResult);
            }

            IsReadOnly = oldIsReadOnly;
            RaiseListChangedEvents = oldRaiseListChangedEvents;
        }
    }
}
