using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Csla;
using Csla.Rules.CommonRules;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Notifier.Mobile.Business.Resources;
using static TELTATRA.BusinessCore.Helpers.Security;

namespace TELTATRA.Notifier.Mobile.Business.AssociationObjects
{
    /// <summary>
    ///     Represents Connection To Role Edit business object.
    /// </summary>
    /// <remarks>DO NOT RENAME</remarks>
    [Serializable]
    public class ConnectionToRoleEdit : Win911ChildBase<ConnectionToRoleEdit>
    {
        #region Class Properties

        /// <summary>
        ///     Gets and sets the Connection Id value.
        /// </summary>
        public Guid ConnectionId
        {
            // ConnectionId and RoleId together form this association's key, and the fetch below
            // uses them in that order as Parent1 and Parent2.
            get => GetProperty(ConnectionIdProperty);
            set => SetProperty(ConnectionIdProperty, value);
        }
        /// <summary>
        ///     Backing field for <see cref="ConnectionId"/> property.
        /// </summary>
        public static readonly PropertyInfo<Guid> ConnectionIdProperty = RegisterProperty<Guid>(c => c.ConnectionId);

        /// <summary>
        ///     Gets and sets the Role Id value.
        /// </summary>
        public Guid RoleId
        {
            get => GetProperty(RoleIdProperty);
            set => SetProperty(RoleIdProperty, value);
        }
        /// <summary>
        ///     Backing field for <see cref="RoleId"/> property.
        /// </summary>
        public static readonly PropertyInfo<Guid> RoleIdProperty = RegisterProperty<Guid>(c => c.RoleId);

        #endregion

        #region Overrides of Win911BusinessBase

        /// <inheritdoc />
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Each Required rule puts the shared "property required" message around the field's
            // display name.
            BusinessRules.AddRule(new Required(ConnectionIdProperty, 
                string.Format(BusinessCore.Resources.StringResources.Error_PropertyRequiredMsg, MobileStringResources.FriendlyName_ConnectionId)));
            BusinessRules.AddRule(new Required(RoleIdProperty, 
                string.Format(BusinessCore.Resources.StringResources.Error_PropertyRequiredMsg, MobileStringResources.FriendlyName_RoleId)));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        ///     Retrieves a new instance of this object that corresponds to the
        /// key(s) specified in the arguments.
        /// </summary>
        /// <param name="connectionId">The Connection Id.</param>
        /// <param name="roleId">The Role Id.</param>
        /// <returns>A reference to the populated business object.</returns>
        public static async Task<ConnectionToRoleEdit> FetchAsync(Guid connectionId, Guid roleId)
        {
            // The order of the arguments matters: ChildFetch maps Parent1 to ConnectionId and
            // Parent2 to RoleId.
            return await DataPortal.FetchAsync<ConnectionToRoleEdit>(new MultipleParentCriteria(connectionId, roleId));
        }

        /// <summary>
        ///     Loads a <see cref="ConnectionToRoleEdit" /> object from the data source.
        /// </summary>
        /// <param name="criteria">The <see cref="ConnectionToRoleEdit" /> criteria.</param>
        [Fetch]
        private async Task DataPortalFetch(MultipleParentCriteria criteria)
        {
            // Fetching through the data portal uses the same path as a child fetch, so both ways
            // of loading build the same query.
            await ChildFetch(criteria);
        }

        #endregion

        #region Data Access

        #region Fetching

        private async Task ChildFetch(MultipleParentCriteria criteria)
        {
            
            List<SearchCriterion> searches = new List<SearchCriterion>();
            // A key of Guid.Empty adds no filter, so passing only one non-empty parent matches on
            // that parent alone. With a null criteria, or both keys empty, the search list stays
            // empty.
            if (criteria != null)
            {
                if (!criteria.Parent1.Equals(Guid.Empty))
                {
                    searches.Add(new SearchCriterion(ConnectionIdProperty, criteria.Parent1));
                }
                if (!criteria.Parent2.Equals(Guid.Empty))
                {
                    searches.Add(new SearchCriterion(RoleIdProperty, criteria.Parent2));
                }
            }
            await base.ChildFetch(new SearchCriteria<ConnectionToRoleEdit>(searches));
        }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        ///     Prevent users from using the "new" operator. This ensures that callers use the correct factory method.
        ///     Instead, use the "factory" method - of the same name with a couple of exceptions (usually defined by the DAL). 
        ///     Factory methods encapsulates that process of creating an instance of the business object and, where required, loading 
        ///     it with provider data from the underlying DAL object.
        /// </summary>
        public ConnectionToRoleEdit()
        {
            // Marked as a child when built, so this object is saved through its parent and not on
            // its own.
            MarkAsChild();
        }

        #endregion
    }
}
