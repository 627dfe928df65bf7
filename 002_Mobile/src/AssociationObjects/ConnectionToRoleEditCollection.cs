using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.SearchCriteria;
using static TELTATRA.BusinessCore.Helpers.Security;

namespace TELTATRA.Notifier.Mobile.Business.AssociationObjects
{
    /// <summary>
    ///     Represents Connection To Role collection (editable list).
    /// </summary>
    /// <remarks>DO NOT RENAME</remarks>
    [Serializable]
    public class ConnectionToRoleEditCollection : TELTATRA.BusinessCore.Business.Win911AssociationChildListBase<ConnectionToRoleEditCollection, ConnectionToRoleEdit>
    {
        #region IConnectionToRole

        /// <summary>
        /// Gets a <see cref="ConnectionToRoleEditCollection"/> using the specified <paramref name="connectionId"/> and <paramref name="roleId"/>.
        /// </summary>
        /// <param name="connectionId"><see cref="Guid" /> representing the connection identification.</param>
        /// <param name="roleId"><see cref="Guid" /> representing the role identification.</param>
        /// <param name="dalFactoryType"><see cref="string"/> representing the authentication DAL Factory, derived from app.config.</param>
        /// <returns>The associations for the given <paramref name="connectionId"/> and <paramref name="roleId"/>.</returns>
        public static async Task<TELTATRA.BusinessCore.MessageData.GenericResult<ConnectionToRoleEditCollection>> Search(Guid connectionId, Guid roleId, string dalFactoryType = null)
        {
            // The connection id becomes Parent1 and the role id becomes Parent2. ChildFetch below
            // maps them back in that order.
            return await TELTATRA.BusinessCore.Business.Win911AssociationChildListBase<ConnectionToRoleEditCollection, ConnectionToRoleEdit>.SearchAsync(connectionId, roleId, dalFactoryType);
        }

        #endregion

        #region Overrides of Win911AssociationChildListBase

        /// <inheritdoc />
        protected override async Task ChildFetch(MultipleParentCriteria criteria)
        {
            // Null criteria return without querying anything.
            if (criteria is null) return;

            List<SearchCriterion> searches = new List<SearchCriterion>();
            // A Guid.Empty id skips its filter, so one empty id searches by the other id alone.
            // Both ids empty leaves no filters at all.
            if (!criteria.Parent1.Equals(Guid.Empty))
            {
                searches.Add(new SearchCriterion(ConnectionToRoleEdit.ConnectionIdProperty, criteria.Parent1));
            }
            if (!criteria.Parent2.Equals(Guid.Empty))
            {
                // Parent2 is matched against RoleId, so callers must pass the role id second.
                searches.Add(new SearchCriterion(ConnectionToRoleEdit.RoleIdProperty, criteria.Parent2));
            }

            await ChildFetch(new SearchCriteria<ConnectionToRoleEdit>(searches));
        }


        #endregion


    }
}
