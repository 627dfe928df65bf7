using System;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Csla.Serialization;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Notifier.Mobile.Business.ReportingService;
using Res = TELTATRA.Notifier.Mobile.Business.Resources;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.Discovery;

namespace TELTATRA.Notifier.Mobile.Business.GeneralReport
{
    /// <summary>
    /// This object is a read only representation of <see cref="GeneralReport"/>
    /// </summary>
    [Serializable]
    public class GeneralReportView : Win911ReadOnlyBase<GeneralReportView>,
        IReport
    {
        #region Properties

        #region Property Info

        /// <summary>
        /// Backing property for the Name, <see cref="Name"/>
        /// </summary>
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);

        /// <summary>
        /// Backing property for the Number, <see cref="Number"/>
        /// </summary>
        public static readonly PropertyInfo<int> NumberProperty =
            RegisterProperty<int>(c => c.Number);

        /// <summary>
        /// Backing property for the Description, <see cref="Description"/>
        /// </summary>
        public static readonly PropertyInfo<string> DescriptionProperty =
            RegisterProperty<string>(c => c.Description);

        #endregion Property Info

        #region Exposed

        /// <summary>
        /// Gets the Name
        /// </summary>
        public string Name
        {
            // Private setters go through LoadProperty, so only loading from a DTO sets these
            // values, without rule checks or change events.
            get { return GetProperty(NameProperty); }

            private set { LoadProperty(NameProperty, value); }
        }
        /// <summary>
        /// Gets the Number
        /// </summary>
        public int Number
        {
            get { return GetProperty(NumberProperty); }

            private set { LoadProperty(NumberProperty, value); }
        }
        /// <summary>
        /// Gets the Description
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }

            private set { LoadProperty(DescriptionProperty, value); }
        }

        #endregion Exposed

        #endregion Properties

        #region Data Access

        /// <summary>
        /// Performs a fetch operation using attributes defined on criteria as parameters and attributes defined
        /// in this GeneralReport to restrict the fetch results. Generated with the help of Business Class Factory.
        /// </summary>
        /// <param name="criteria">Object whose properties indicate parameters for fetching</param>
        protected override async Task PerformFetch(SearchCriteria<GeneralReportView> criteria)
        {
            // A null criteria leaves the object unloaded, so the factory reports that no report
            // was found.
            if (criteria == null)
            {
                return;
            }

            // Only the first criterion on Id is used; every other criterion is ignored.
            foreach (var criterion in criteria.Criteria)
            {
                if (criterion.PropertyInfo.Name == nameof(Id))
                {
                    // Only the first value counts; an empty value list gives null, which is not a
                    // Guid.
                    object value = criterion.Value.FirstOrDefault();

                    // A value that is not a Guid ends the search with nothing loaded.
                    if (value is Guid)
                    {
                        await PerformFetch((Guid)value);
                        return;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Performs a fetch operation using parameters passed in.
        /// </summary>
        /// <param name="id">Parameter provides ID (PrimaryKey) for fetching instance</param>
        protected override async Task PerformFetch(Guid id)
        {
            // Fetches from the reporting service instead of the base class's DtoMapper lookup.
            var fetchResult = await Invoker<IReportingService, ReportingServiceClient>.TryInvokePreferredAsync(
                    client => client.FetchGeneralReportAsync(id),
                    new ModuleInformation(ModuleInfo.System)
                );

            // A failed call or a null result leaves the object unloaded, which the factory turns
            // into a not-found failure.
            if (fetchResult.Succeeded && fetchResult.Result != null)
            {
                // This is the same instance typed as the view; loading through it marks the object
                // as loaded.
                await This.DoLoadFromDto(fetchResult.Result);
            }
        }

        #endregion Data Access
    }
}
