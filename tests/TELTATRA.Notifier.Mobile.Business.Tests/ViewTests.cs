/*
 * Tests read-only views. Labels, roles and schedules are stored in the data file and served by a
 * hosted DispatcherService, and a general report is served by a hosted ReportingService.
 * FetchedEveryWay runs each fetch path of the generic Win911 base types for one id and returns the
 * single-item fetch, whose properties the tests then check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.SearchCriteria;
using AppServer = TELTATRA.Dispatcher.AppServer;
using TELTATRA.Dispatcher.Business.Label;
using TELTATRA.Dispatcher.Business.Role;
using TELTATRA.Dispatcher.Business.Schedule;
using StandIns = TELTATRA.Modules.StandIns;
using TELTATRA.Notifier.Mobile.Business.GeneralReport;
using TELTATRA.Notifier.Mobile.Business.Role;
using Xunit;

namespace TELTATRA.Notifier.Mobile.Business.Tests
{
    public class ViewTests
    {
        /// <summary>
        /// The view of <paramref name="id"/> fetched by id, by ids, among all and by page, from the service that serves <typeparamref name="TItem"/>.
        /// </summary>
        private static async Task<TItem> FetchedEveryWay<TList, TItem>(Guid id)
            where TList : Win911ReadOnlyListBase<TList, TItem>
            where TItem : Win911ReadOnlyBase<TItem>
        {
            // The static calls on the generic bases choose their service from TItem, so the list
            // type and the item type must match.
            var item = (await Win911ReadOnlyBase<TItem>.FetchAsync(id)).Result;
            // A search by an id list of one must return exactly that id.
            Assert.Equal(new[] { id }, (await Win911ReadOnlyListBase<TList, TItem>.SearchAsync(new[] { id })).Result.Select(i => i.Id));
            Assert.Contains(id, (await Win911ReadOnlyListBase<TList, TItem>.FetchAllAsync()).Result.Select(i => i.Id));
            // The page asked for must hold exactly one item; which item it holds is not checked.
            Assert.Single((await Win911ReadOnlyListBase<TList, TItem>.FetchAsync(new PagedCriteria(1, 1))).Result);
            return item;
        }

        [Fact]
        public async Task LabelsRolesAndSchedulesComeFromTheDispatcher()
        {
            // The records exist before the dispatcher is hosted, and it serves them from the
            // shared data file.
            var label = Services.Store(new LabelDto { Name = "Boilers", BackgroundColor = "#FFD32F2F" });
            var role = Services.Store(new RoleDto { Name = "Operators" });
            var schedule = Services.Store(new ScheduleDto { Name = "Day shift" });
            using (Services.Host<AppServer.DispatcherService>())
            {
                var labelView = await FetchedEveryWay<LabelViewCollection, LabelView>(label.Id);
                Assert.Equal(("Boilers", "#FFD32F2F"), (labelView.Name, labelView.BackgroundColor));
                Assert.Equal("Operators", (await FetchedEveryWay<RoleViewCollection, RoleView>(role.Id)).Name);
                Assert.Equal("Day shift", (await FetchedEveryWay<ScheduleViewCollection, ScheduleView>(schedule.Id)).Name);
            }
        }

        [Fact]
        public async Task GeneralReportsComeFromTheReportingModule()
        {
            using (Services.Host<StandIns.ReportingService>())
            {
                // The test stores no report; the hosted ReportingService provides this id.
                var report = await FetchedEveryWay<GeneralReportViewCollection, GeneralReportView>(new Guid("a0000000-0000-0000-0000-000000000002"));

                Assert.Equal((2, "Alarm summary", "The alarms of the last 24 hours"), (report.Number, report.Name, report.Description));
            }
        }
    }
}
