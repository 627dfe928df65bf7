/*
 * Caches business objects by id in a thread-safe dictionary and loads missing or outdated entries
 * from the object factory that a subclass supplies. RefreshItem fetches and stores an object
 * before returning it. GetItem returns only what is already cached and, on a miss, starts a fetch
 * in the background. Every stored object must first pass IsBusinessObjectValid; a failed fetch or
 * an invalid object is logged and leaves the existing entry as it was.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.Dispatcher.Runtime.Cache.CacheBase
{
    public abstract class ObjectBasedCache<TObjectInterface> : ICache<TObjectInterface> where TObjectInterface : IWin911BusinessObject
    {
        #region Fields
        /// <summary>
        /// Keyed by each object's Id and shared with subclasses, which enumerate and prune it.
        /// </summary>
        protected readonly ConcurrentDictionary<Guid, TObjectInterface> _cache;
        #endregion

        #region Properties
        /// <summary>
        /// Can be replaced; it defaults to a new RuntimeLogger for each cache instance.
        /// </summary>
        public ILogger Logger { get; set; } = new RuntimeLogger();
        #endregion

        #region Abstract Members
        public abstract IObjectFactory<TObjectInterface> ObjectFactory { get; }
        #endregion

        #region Constructors
        protected ObjectBasedCache()
        {
            _cache = new ConcurrentDictionary<Guid, TObjectInterface>();
        }
        #endregion

        #region Cache Methods
        public async Task<TObjectInterface> RefreshItem(Guid id)
        {
            // Unlike GetItem, this waits for the fetch. It returns default when the fetch fails or
            // the object is invalid, and throws if ObjectFactory is null.
            return await AddOrUpdateItem(id);
        }

        public TObjectInterface GetItem(Guid id)
        {
            if (_cache.TryGetValue(id, out TObjectInterface tObject))
            {
                return tObject;
            }
            // On a miss the caller gets default at once, while the fetch runs on the thread pool
            // without being awaited. A later call may then find the object, but no exception from
            // this task reaches the caller.
            _ = Task.Run(async () =>
            {
                return await AddOrUpdateItem(id);
            });
            return default;
        }

        public void DeleteItem(Guid id)
        {
            _cache.TryRemove(id, out _);
        }
        #endregion

        #region DataBase Interaction Methods
        private async Task<TObjectInterface> AddOrUpdateItem(Guid id)
        {
            if (ObjectFactory == null)
            {
                throw new NullReferenceException("ObjectFactory is null.");
            }

            GenericResult<TObjectInterface> objectFetchResult = await ObjectFactory.FetchAsync(id);

            if (!objectFetchResult.Succeeded)
            {
                Logger.Log(LogType.Error, 0, "Error occurred while fetching ObjectFactory object. Please verify all the runtime services are running properly and SQL server is available and running.");
                return default;
            }
            return AddOrUpdateCacheItem(objectFetchResult.Result);
        }
        #endregion

        #region Dictionary Methods
        protected TObjectInterface AddOrUpdateCacheItem(TObjectInterface businessObject)
        {
            if (!IsBusinessObjectValid(businessObject))
            {
                return default;
            }

            // The update delegate ignores the existing entry, so a fetched object always replaces
            // the cached one.
            return _cache.AddOrUpdate(businessObject.Id, businessObject, (guid, view) => businessObject);
        }
        #endregion

        #region Validation Methods
        public virtual bool IsBusinessObjectValid(TObjectInterface businessObject)
        {
            // Null, not IsValid, or IsEmpty each make the object invalid; a null object is logged
            // with a blank id. Subclasses may override this check.
            var valid = businessObject != null && businessObject.IsValid && !businessObject.IsEmpty;
            if (!valid)
                Logger.Log(LogType.Error, 0,
                    $"{typeof(TObjectInterface)} with id {businessObject?.Id} is not in valid state. This notification policy will be ignored. Alarms associated with this notification policy will not be processed.");
            return valid;
        }
        #endregion
    }
}
