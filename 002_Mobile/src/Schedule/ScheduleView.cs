using System;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.SearchCriteria;
using static TELTATRA.BusinessCore.Helpers.Security;

namespace TELTATRA.Dispatcher.Business.Schedule
{
    /// <summary>
    ///     Represents a Schedule Business Object.
    /// </summary>
    /// <remarks>DO NOT RENAME</remarks>
    [Serializable]
    public class ScheduleView : Win911ReadOnlyBase<ScheduleView>, ISchedule
    {
        /// <summary>
        ///     Gets the Schedule ID that denotes the ID of the system-defined "Always" schedule.
        /// </summary>
        public static Guid Always { get; } = Win911Defaults.ScheduleAlways;

        #region Class Properties

        /// <summary>
        ///     Gets the Name.
        /// </summary>
        public string Name
        {
            get => GetProperty(NameProperty);
            // Only loading sets these values; LoadProperty skips rule checks and change events.
            private set => LoadProperty(NameProperty, value);
        }

        /// <summary>
        ///     Backing field for <see cref="Name"/> property.
        /// </summary>
        public static PropertyInfo<string> NameProperty { get; } = RegisterProperty<string>(c => c.Name);

        /// <summary>
        ///     Gets the Description.
        /// </summary>
        public string Description
        {
            get => GetProperty(DescriptionProperty);
            private set => LoadProperty(DescriptionProperty, value);
        }

        /// <summary>
        ///     Backing field for <see cref="Description"/> property.
        /// </summary>
        public static PropertyInfo<string> DescriptionProperty { get; } = RegisterProperty<string>(c => c.Description);

        /// <summary>
        ///     Gets the appointments during which the schedule is on duty.
        /// </summary>
        public AppointmentViewCollection AppointmentCollection
        {
            // Null when no collection was loaded; through ISchedule it reads as an empty sequence
            // instead.
            get => GetProperty(AppointmentCollectionProperty);
            private set => LoadProperty(AppointmentCollectionProperty, value);
        }

        /// <summary>
        ///     Backing field for <see cref="AppointmentCollection"/> property.
        /// </summary>
        public static PropertyInfo<AppointmentViewCollection> AppointmentCollectionProperty { get; } = RegisterProperty<AppointmentViewCollection>(c => c.AppointmentCollection);

        /// <summary>
        /// Keeps callers that go through ISchedule from ever seeing null.
        /// </summary>
        System.Collections.Generic.IEnumerable<IAppointment> ISchedule.AppointmentCollection => (System.Collections.Generic.IEnumerable<IAppointment>)AppointmentCollection ?? new IAppointment[0];

        #endregion

        #region Data Access

        /// <inheritdoc />
        protected override async Task PerformFetch(Guid id)
        {
            // Fetches from the dispatcher service instead of the base class's DtoMapper lookup.
            var result = await BusinessCore.Discovery.Invoker<TELTATRA.Notifier.Mobile.Business.DispatcherService.IDispatcherService, TELTATRA.Notifier.Mobile.Business.DispatcherService.DispatcherServiceClient>.TryInvokePreferredAsync(
                func: (client) => client.FetchScheduleAsync(id),
                moduleInformation: new BusinessCore.MessageData.ModuleInformation(TELTATRA.Notifier.Mobile.Business.ModuleInfo.System));

            // Failure is logged and leaves the schedule unloaded, which the factory reports as "No
            // ScheduleView was found."
            if (!result.Succeeded || result.Result == null)
            {
                Logger.Log(LogType.Error, msg: "Unable to fetch schedule");
                return;
            }

            // Loading through the base class marks the schedule as loaded.
            await LoadFromDto(result.Result, this);
        }

        /// <inheritdoc />
        protected override Task PerformFetch(SearchCriteria<ScheduleView> criteria)
        {
            // The base class's criteria search is not used here; fetch by id instead.
            throw new System.NotSupportedException(TELTATRA.BusinessCore.Resources.StringResources.Error_MethodNotSupportedForRemoteObjects);
        }

        #endregion

        #region Constructors

        /// <summary>
        ///     Prevent users from using the "new" operator. This ensures that callers use the correct factory method.
        ///     Instead, use the "factory" method - of the same name with a couple of exceptions (usually defined by the DAL). 
        ///     Factory methods encapsulates that process of creating an instance of the business object and, where required, loading 
        ///     it with provider data from the underlying DAL object.
        /// </summary>
        public ScheduleView()
        {

        }
        #endregion
    }
}
