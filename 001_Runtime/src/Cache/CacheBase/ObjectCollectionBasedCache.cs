/*
 * Adds a bulk refresh that loads every object from a collection factory and makes the cache match
 * that result, plus access to all cached objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.Dispatcher.Runtime.Cache.CacheBase
{
    public abstract class ObjectCollectionBasedCache<TObjectInterface> : ObjectBasedCache<TObjectInterface>, ICacheExtension<TObjectInterface> where TObjectInterface : IWin911BusinessObject
    {
        #region Properties
        public abstract IObjectCollectionFactory<TObjectInterface> CollectionFactory { get; }
        #endregion

        #region DataBase Interaction Methods
        public virtual async Task<GenericResult> RefreshAll()
        {
            if (CollectionFactory == null)
            {
                throw new System.NullReferenceException("CollectionFactory is null.");
            }
            var fetchAllResult = await CollectionFactory.FetchAllAsync();

            // On failure the cache is left untouched and the failed result is returned to the
            // caller.
            if (!fetchAllResult.Succeeded)
            {
                Logger.Log(LogType.Error, 0, "Error occurred while fetching CollectionFactory object. Please verify all the runtime services are running properly and SQL server is available and running.");
                return fetchAllResult;
            }
            var cachedIds = new HashSet<Guid>();
            foreach (TObjectInterface tObject in fetchAllResult.Result)
            {
                if (AddOrUpdateCacheItem(tObject) != null)
                    cachedIds.Add(tObject.Id);
            }
            // Any cached id that was not fetched, or that was fetched but rejected as invalid, is
            // evicted. Example: if the cache holds A, B and C, and the fetch returns A, an invalid
            // B, and D, the cache ends with A and D.
            foreach (var staleId in _cache.Keys.Where(id => !cachedIds.Contains(id)).ToList())
                DeleteItem(staleId);

            return fetchAllResult;
        }
        #endregion

        #region Dictionary Methods
        /// <summary>
        /// Returns everything currently cached, including entries that GetItem or RefreshItem
        /// added, not only those from the last RefreshAll.
        /// </summary>
        public IEnumerable<TObjectInterface> GetAll()
        {
            return _cache.Values;
        }
        #endregion
    }
}
