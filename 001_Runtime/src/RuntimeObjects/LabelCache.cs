/*
 * Serves label display data by id from a process-wide in-memory cache, loading only the missing
 * ids from LabelViewCollection in one search and caching what comes back. A single lock serializes
 * every lookup, including the blocking search, so concurrent callers wait on each other instead of
 * issuing parallel queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Label;

namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects
{
	internal class LabelCache : IDisposable
	{
		#region Fields
		private static readonly LabelCache _instance = new LabelCache();
		#endregion Fields

		#region Properties
		public static LabelCache Singleton { get { return _instance; } }
		#endregion Properties

		#region Data Elements
		private MemoryCache _cache = new MemoryCache("LabelCache");
		private readonly object _lock = new object();
		/// <summary>
		/// Sliding expiration of 20 seconds: an entry stays as long as it is read again within 20
		/// seconds of its last access.
		/// </summary>
		private readonly CacheItemPolicy _cachePolicy;
		#endregion Data Elements

		#region Constructor
		private LabelCache()
		{
			_cachePolicy = new CacheItemPolicy
			{
				SlidingExpiration = TimeSpan.FromSeconds(20)
			};
		}
		#endregion Constructor

		#region Methods
		public List<LabelInfo> GetLabelInfos(IEnumerable<Guid> labelIds)
		{
			lock (_lock)
			{
				var queryIds = new List<Guid>();
				var result = new List<LabelInfo>();

				foreach (var id in labelIds)
				{
					// Keys are the Guid's string form, matching the key used when entries are
					// added below.
					var cacheItem = this._cache.Get(id.ToString());
					if (cacheItem != null)
						result.Add((LabelInfo)cacheItem);
					else
						queryIds.Add(id);
				}

				// if everything was in the cache, return it.
				if (!queryIds.Any())
					return result;

				// Ids the search does not return are simply absent from the result, so the list
				// may be shorter than labelIds. Cached items come before freshly loaded ones.
				foreach (var label in Run.RunSync(LabelViewCollection.SearchAsync(queryIds)).ValidResult)
				{
					var li = new LabelInfo
					{
						Id = label.Id,
						BackgroundColor = label.BackgroundColor,
						Description = label.Description,
						ForegroundColor = label.ForegroundColor,
						Name = label.Name
					};

					var cacheItem = new CacheItem(label.Id.ToString(), li);

					result.Add(li);
					this._cache.Add(cacheItem, _cachePolicy);
				}

				return result;
			}
		}
		#endregion Methods

		#region IDisposable Support
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this._cache != null)
				{
					this._cache.Dispose();
					this._cache = null;
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion IDisposable Support
	}
}
