using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.SearchCriteria;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using TELTATRA.Notifier.Mobile.Business.Resources;

namespace TELTATRA.Notifier.Mobile.Business.AssociationObjects
{
    /// <summary>
    /// Child association row linking one connection to one label. Both ids are required by the
    /// business rules below.
    /// </summary>
    [Serializable]
    public class ConnectionToLabelEdit : Win911ChildBase<ConnectionToLabelEdit>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionToLabelEdit"/> class as a child object.
        /// </summary>
        public ConnectionToLabelEdit()
        {
            // Marked as a CSLA child, so it is saved through its parent list rather than on its
            // own.
            MarkAsChild();
        }

        #endregion

        #region Properties and Backing Fields

        #region ConnectionId handling

        /// <summary>
        /// Backing field for our <see cref="ConnectionId" />
        /// </summary>
        public static readonly PropertyInfo<Guid> ConnectionIdProperty =
            RegisterProperty<Guid>(c => c.ConnectionId);

        /// <summary>
        /// The ConnectionId.
        /// </summary>
        public Guid ConnectionId
        {
            get => GetProperty(ConnectionIdProperty);
            set => SetProperty(ConnectionIdProperty, value);
        }

        #endregion

        #region LabelId handling

        /// <summary>
        /// Backing field for our <see cref="LabelId" />
        /// </summary>
        public static readonly PropertyInfo<Guid> LabelIdProperty =
            RegisterProperty<Guid>(c => c.LabelId);

        /// <summary>
        /// The LabelId.
        /// </summary>
        public Guid LabelId
        {
            get => GetProperty(LabelIdProperty);
            set => SetProperty(LabelIdProperty, value);
        }

        #endregion

        #endregion

        #region Business Rules

        /// <summary>
        ///     Adds any custom rules.
        /// </summary>
        /// <returns>
        ///     Nothing
        /// </returns>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // The messages share one format string and differ only in the friendly property name
            // inserted into it.
            BusinessRules.AddRule(new Required(ConnectionIdProperty, string.Format(TELTATRA.BusinessCore.Resources.StringResources.Error_PropertyRequiredMsg, MobileStringResources.FriendlyName_ConnectionId)));
            BusinessRules.AddRule(new Required(LabelIdProperty, string.Format(TELTATRA.BusinessCore.Resources.StringResources.Error_PropertyRequiredMsg, MobileStringResources.FriendlyName_LabelId)));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Gets a task with the resulting <see cref="ConnectionToLabelEdit"/>.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <param name="labelId">The label id.</param>
        /// <returns>Task with single <see cref="ConnectionToLabelEdit"/>.</returns>
        public static async Task<ConnectionToLabelEdit> FetchAsync(Guid connectionId, Guid labelId)
        {
            // The order of the arguments matters: ChildFetch maps Parent1 to ConnectionId and
            // Parent2 to LabelId, so swapping them filters on the wrong columns.
            return await DataPortal.FetchAsync<ConnectionToLabelEdit>(new MultipleParentCriteria(connectionId, labelId));
        }

        /// <summary>
        ///     Loads all the Basic Properties from our data source.
        /// </summary>
        /// <returns>
        ///     Task.
        /// </returns>
        [Fetch]
        private async Task DataPortalFetch(MultipleParentCriteria criteria)
        {
            // The root fetch delegates to ChildFetch, so root and child loads build their filters
            // the same way.
            await ChildFetch(criteria);
        }

        /// <summary>
        ///     Child commands the fetch.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <returns>
        ///     Task.
        /// </returns>
        private async Task ChildFetch(MultipleParentCriteria criteria)
        {
            var criteriaList = new List<SearchCriterion>();

            // Null criteria add no filters; the search is still issued, with an empty criterion
            // list.
            if (criteria != null)
            {
                // Guid.Empty drops that filter instead of matching an empty id, so passing
                // Guid.Empty for one side filters on the other id alone.
                if (!criteria.Parent1.Equals(Guid.Empty))
                {
                    // The "=" operator is given explicitly here; the collection classes use the
                    // two-argument overload.
                    criteriaList.Add(new SearchCriterion(ConnectionIdProperty, criteria.Parent1, "="));
                }
                if (!criteria.Parent2.Equals(Guid.Empty))
                {
                    criteriaList.Add(new SearchCriterion(LabelIdProperty, criteria.Parent2, "="));
                }

            }

            await ChildFetch(new BusinessCore.SearchCriteria.SearchCriteria<ConnectionToLabelEdit>(criteriaList));
        }

        #endregion
    }
}
