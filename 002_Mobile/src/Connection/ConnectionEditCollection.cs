using Csla;
using System;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.Resources;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Notifier.Mobile.Business.AssociationObjects;
using TELTATRA.Notifier.Mobile.Business.Enumerations;

namespace TELTATRA.Notifier.Mobile.Business.Connection
{
    /// <summary>
    ///     Data portal business collection for editing <cref> ConnectionView. </cref>
    /// </summary>
    [Serializable]
    public class ConnectionEditCollection : Win911BusinessListBase<ConnectionEditCollection, ConnectionEdit>
    {
        /// <summary>
        /// Static code to fetch the object from the server.
        /// </summary>
        /// <returns><see cref="Task" /> of <see cref="ConnectionEditCollection" />.</returns>
        public static async Task<GenericResult<ConnectionEditCollection>> SearchAsync(Guid contactId)
        {
            // CSLA routes the Guid to the [Fetch] method with a matching Guid parameter. Callers
            // get a GenericResult rather than the collection, so they should check it before using
            // the value.
            return await Run.Safe(() => DataPortal.FetchAsync<ConnectionEditCollection>(contactId));
        }


        /// <summary>
        /// Datas the portal fetch.
        /// </summary>
        /// <param name="contactId">The contact id.</param>
        /// <returns>Task.</returns>
        [Fetch]
        protected virtual async Task DataPortalFetch(Guid contactId)
        {
            // Loads only connections whose ContactIdProperty equals the given contact id, using an
            // equality criterion.
            await PerformFetch(new SearchCriteria<ConnectionEdit>(
                new SearchCriterion(ConnectionEdit.ContactIdProperty, contactId, "=")));
        }
    }
}
