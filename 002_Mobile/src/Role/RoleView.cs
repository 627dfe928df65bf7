using System;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.SearchCriteria;
using static TELTATRA.BusinessCore.Helpers.Security;

namespace TELTATRA.Dispatcher.Business.Role
{
    /// <summary>
    ///     Represents the Role Business Object.
    /// </summary>
    /// <remarks>DO NOT RENAME</remarks>
    [Serializable]
    public class RoleView : Win911ReadOnlyBase<RoleView>, TELTATRA.BusinessCore.Interfaces.IRole
    {
        /// <summary>
        /// These are eight-digit hex colour strings with the alpha byte first. They serve as the
        /// registered defaults for the colour properties below.
        /// </summary>
        internal const string ForegroundColorDefault = "#FFFFFFFF";
        internal const string BackgroundColorDefault = "#FF00ADDC";
        #region Class Properties

        /// <summary>
        ///     Gets and sets the Name value.
        /// </summary>
        public string Name
        {
            get => GetProperty(NameProperty);
            // The setters are private and use LoadProperty, which skips business rules and
            // authorization checks. This suits a read-only object that only gets its values during
            // a fetch.
            private set => LoadProperty(NameProperty, value);
        }

        /// <summary>
        ///     Backing field for <see cref="Name"/> property.
        /// </summary>
        public static PropertyInfo<string> NameProperty { get; } = RegisterProperty<string>(c => c.Name);

        /// <summary>
        ///     Gets and sets the Description value.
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
        ///     Gets and sets the Background Color value.
        /// </summary>
        public string BackgroundColor
        {
            get => GetProperty(BackgroundColorProperty);
            private set => LoadProperty(BackgroundColorProperty, value);
        }

        /// <summary>
        ///     Backing field for <see cref="BackgroundColor"/> property.
        /// </summary>
        public static PropertyInfo<string> BackgroundColorProperty { get; } = RegisterProperty<string>(c => c.BackgroundColor, TELTATRA.BusinessCore.Resources.StringResources.Label_BackgroundColor, BackgroundColorDefault);

        /// <summary>
        ///     Gets and sets the Foreground Color value.
        /// </summary>
        public string ForegroundColor
        {
            get => GetProperty(ForegroundColorProperty);
            private set => LoadProperty(ForegroundColorProperty, value);
        }

        /// <summary>
        ///     Backing field for <see cref="ForegroundColor"/> property.
        /// </summary>
        public static PropertyInfo<string> ForegroundColorProperty { get; } = RegisterProperty<string>(c => c.ForegroundColor, TELTATRA.BusinessCore.Resources.StringResources.Label_ForegroundColor, ForegroundColorDefault);

        #endregion

        #region Data Access

        /// <inheritdoc />
        protected override async Task PerformFetch(Guid id)
        {
            var result = await BusinessCore.Discovery.Invoker<TELTATRA.Notifier.Mobile.Business.DispatcherService.IDispatcherService, TELTATRA.Notifier.Mobile.Business.DispatcherService.DispatcherServiceClient>.TryInvokePreferredAsync(
                func: (client) => client.FetchRoleAsync(id),
                moduleInformation: new BusinessCore.MessageData.ModuleInformation(TELTATRA.Notifier.Mobile.Business.ModuleInfo.System));

            // A failed call and a null result are treated the same way: the error is logged and
            // the method returns without throwing. The object then keeps null Name and Description
            // and the default colours, so callers cannot tell a failed fetch from a loaded one.
            if (!result.Succeeded || result.Result == null)
            {
                Logger.Log(LogType.Error, msg: "Unable to fetch Role");
                return;
            }

            // The DTO values are copied into this instance, not into a new object.
            await LoadFromDto(result.Result, this);
        }

        /// <inheritdoc />
        protected override Task PerformFetch(SearchCriteria<RoleView> criteria)
        {
            // Only fetch by id is supported; every fetch by search criteria throws.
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
        public RoleView()
        {

        }
        #endregion
    }
}
