/*
 * Serves labels, roles, schedules and a connection-usage query to other modules over a WCF
 * contract. Every answer comes from DataStore.Singleton through All<T>, which asks the store for
 * all records of one type and casts them. Single fetches return the first record with the id, list
 * fetches filter by an id array, and page fetches slice the full sequence with Page. HasUtilizers
 * pairs each connection id with its type from notification blocks, report blocks and basic
 * tactics' callout entries, keeps the pairs of the asked type and intersects their ids with the
 * request. The class has no fields, so each call works on whatever the store returns at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.WCF;

namespace TELTATRA.Dispatcher.AppServer
{
    /// <summary>
    /// What the Dispatcher serves from its data file to the other modules: labels, roles and schedules, and the connections its tactics use.
    /// </summary>
    [ServiceContract(Namespace = "TELTATRA.BusinessCore.Interfaces")]
    public interface IDispatcherService
    {
        [OperationContract] LabelDto FetchLabel(Guid id);
        [OperationContract] LabelDto[] FetchLabels(Guid[] ids);
        [OperationContract] LabelDto[] FetchLabelsPage(int pageNumber, int pageRows);
        [OperationContract] LabelDto[] FetchAllLabels();
        [OperationContract] RoleDto FetchRole(Guid id);
        [OperationContract] RoleDto[] FetchRoles(Guid[] ids);
        [OperationContract] RoleDto[] FetchRolesPage(int pageNumber, int pageRows);
        [OperationContract] RoleDto[] FetchAllRoles();
        [OperationContract] ScheduleDto FetchSchedule(Guid id);
        [OperationContract] ScheduleDto[] FetchSchedules(Guid[] ids);
        [OperationContract] ScheduleDto[] FetchSchedulesPage(int pageNumber, int pageRows);
        [OperationContract] ScheduleDto[] FetchAllSchedules();

        /// <summary>
        /// The ids among <paramref name="connectionIds"/> of the connections of type <paramref name="moduleType"/> that a tactic block or a
        /// basic tactic's callout list uses.
        /// </summary>
        [OperationContract] Guid[] HasUtilizers(Guid[] connectionIds, string moduleType);
    }

    /// <summary>
    /// Serves <see cref="IDispatcherService"/> from the Dispatcher's data file; pages count from 1.
    /// </summary>
    public class DispatcherService : ModuleInformationService, IDispatcherService
    {
        /// <summary>
        /// When no record has the id, FirstOrDefault gives the type's default (null for a class);
        /// if several records share the id, the first in store order is returned.
        /// </summary>
        public LabelDto FetchLabel(Guid id) => All<LabelDto>().FirstOrDefault(d => d.Id == id);
        /// <summary>
        /// Results follow store order, not the order of ids; ids with no record are left out, and
        /// repeating an id in the request does not repeat its record.
        /// </summary>
        public LabelDto[] FetchLabels(Guid[] ids) => All<LabelDto>().Where(d => ids.Contains(d.Id)).ToArray();
        public LabelDto[] FetchLabelsPage(int pageNumber, int pageRows) => Page(All<LabelDto>(), pageNumber, pageRows);
        public LabelDto[] FetchAllLabels() => All<LabelDto>().ToArray();
        public RoleDto FetchRole(Guid id) => All<RoleDto>().FirstOrDefault(d => d.Id == id);
        public RoleDto[] FetchRoles(Guid[] ids) => All<RoleDto>().Where(d => ids.Contains(d.Id)).ToArray();
        public RoleDto[] FetchRolesPage(int pageNumber, int pageRows) => Page(All<RoleDto>(), pageNumber, pageRows);
        public RoleDto[] FetchAllRoles() => All<RoleDto>().ToArray();
        public ScheduleDto FetchSchedule(Guid id) => All<ScheduleDto>().FirstOrDefault(d => d.Id == id);
        public ScheduleDto[] FetchSchedules(Guid[] ids) => All<ScheduleDto>().Where(d => ids.Contains(d.Id)).ToArray();
        public ScheduleDto[] FetchSchedulesPage(int pageNumber, int pageRows) => Page(All<ScheduleDto>(), pageNumber, pageRows);
        public ScheduleDto[] FetchAllSchedules() => All<ScheduleDto>().ToArray();

        public Guid[] HasUtilizers(Guid[] connectionIds, string moduleType)
        {
            // A basic tactic whose callout list is null adds no pairs. The type comparison ignores
            // case, so "abc" and "ABC" select the same connections.
            var used = All<NotificationBlockDto>().Select(b => (b.ConnectionId, b.ConnectionType))
                .Concat(All<ReportBlockDto>().Select(b => (b.ConnectionId, b.ConnectionType)))
                .Concat(All<BasicTacticDto>().SelectMany(t => t.CalloutEntryCollection ?? new List<CalloutEntryDto>()).Select(e => (e.ConnectionId, e.ConnectionType)))
                .Where(u => string.Equals(u.ConnectionType, moduleType, StringComparison.OrdinalIgnoreCase))
                .Select(u => u.ConnectionId);
            // Intersect keeps the order of connectionIds and drops duplicates: asking for [A, B,
            // A] when only A is used returns [A].
            return connectionIds.Intersect(used).ToArray();
        }

        /// <summary>
        /// Cast throws InvalidCastException if the store hands back an object that is not a T.
        /// </summary>
        private static IEnumerable<T> All<T>() => DataStore.Singleton.FetchAll(typeof(T)).Cast<T>();

        /// <summary>
        /// Pages count from 1: page 3 with 25 rows skips 50 records and returns records 51 to 75. A
        /// page past the end returns an empty array, and pageNumber 0 gives a negative skip, which
        /// Skip treats as none, so it returns the first page.
        /// </summary>
        private static T[] Page<T>(IEnumerable<T> items, int pageNumber, int pageRows) => items.Skip((pageNumber - 1) * pageRows).Take(pageRows).ToArray();
    }

    /// <summary>
    /// The host of the Dispatcher's notification settings; it answers what this module is.
    /// </summary>
    public class NotificationSettingService : ModuleInformationService
    {
    }
}
