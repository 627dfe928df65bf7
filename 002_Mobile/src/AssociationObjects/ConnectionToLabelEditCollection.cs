using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.SearchCriteria;
using static TELTATRA.BusinessCore.Helpers.Security;

namespace TELTATRA.Notifier.Mobile.Business.AssociationObjects
{
    /// <summary>
    ///     Represents Connection To Label collection (editable list).
    /// </summary>
    /// <remarks>DO NOT RENAME</remarks>
    [Serializable]
    public class ConnectionToLabelEditCollection : TELTATRA.BusinessCore.Business.Win911AssociationChildListBase<ConnectionToLabelEditCollection, ConnectionToLabelEdit>
    {
        #region IConnectionToLabel

        /// <summary>
        /// Gets a <see cref="ConnectionToLabelEditCollection"/> using the specified <paramref name="connectionId"/> and <paramref name="labelId"/>.
        /// </summary>
        /// <param name="connectionId"><see cref="Guid" /> representing the connection identification.</param>
        /// <param name="labelId"><see cref="Guid" /> representing the label identification.</param>
        /// <param name="dalFactoryType"><see cref="string"/> representing the authentication DAL Factory, derived from app.config.</param>
        /// <returns>The associations for the given <paramref name="connectionId"/> and <paramref name="labelId"/>.</returns>
        public static async Task<TELTATRA.BusinessCore.MessageData.GenericResult<ConnectionToLabelEditCollection>> Search(Guid connectionId, Guid labelId, string dalFactoryType = null)
        {
            // The connection id becomes Parent1 and the label id becomes Parent2. ChildFetch below
            // depends on that order.
            return await TELTATRA.BusinessCore.Business.Win911AssociationChildListBase<ConnectionToLabelEditCollection, ConnectionToLabelEdit>.SearchAsync(connectionId, labelId, dalFactoryType);
        }

        #endregion

        #region Overrides of Win911AssociationChildListBase

        /// <inheritdoc />
        protected override async Task ChildFetch(MultipleParentCriteria criteria)
        {
            // Null criteria return without querying anything.
            if (criteria is null) return;

            List<SearchCriterion> searches = new List<SearchCriterion>();
            // A Guid.Empty id adds no filter, so one empty id widens the search to the other id
            // alone. With both ids empty, the criterion list is empty.
            if (!criteria.Parent1.Equals(Guid.Empty))
            {
                // The two-argument SearchCriterion is used here, with no explicit operator, unlike
                // ConnectionToLabelEdit.
                searches.Add(new SearchCriterion(ConnectionToLabelEdit.ConnectionIdProperty, criteria.Parent1));
            }
            if (!criteria.Parent2.Equals(Guid.Empty))
            {
                searches.Add(new SearchCriterion(ConnectionToLabelEdit.LabelIdProperty, criteria.Parent2));
            }

            await ChildFetch(new SearchCriteria<ConnectionToLabelEdit>(searches));
        }


        #endregion


    }
}
