using System;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.SearchCriteria;

namespace TELTATRA.BusinessCore.Business
{
    /// <summary>
    /// An editable child object, saved by the list that holds it.
    /// </summary>
    [Serializable]
    public abstract class Win911ChildBase<T> : Win911BusinessBase<T>
        where T : Win911ChildBase<T>
    {
        /// <summary>
        /// Loads the first stored object that meets <paramref name="criteria"/>.
        /// </summary>
        protected Task ChildFetch(SearchCriteria<T> criteria) => PerformFetch(criteria);
    }
}
