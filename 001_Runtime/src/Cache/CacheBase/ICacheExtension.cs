using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.Dispatcher.Runtime.Cache.CacheBase
{
	/// <summary>
	/// Adds whole-cache operations on top of the per-id members of ICache.
	/// </summary>
	public interface ICacheExtension<TCacheObject> : ICache<TCacheObject>
	{
		/// <summary>
		/// Delete old references from items
		/// Then refresh (if needed) pointer between items
		/// </summary>
		Task<GenericResult> RefreshAll();

		/// <summary>
		/// Get all currently cached items.
		/// </summary>
		/// <returns>List of items in the cache.</returns>
		IEnumerable<TCacheObject> GetAll();
	}

	/// <summary>
	/// Items are keyed by Guid. GetItem only reads the cache and gives null on a miss, while
	/// RefreshItem reloads the item from shared memory.
	/// </summary>
	public interface ICache<TCacheObject>
	{
		/// <summary>
		/// Refresh the item from the shared memory.
		/// </summary>
		/// <param name="id">The unique key to search for in the cache.</param>
		/// <returns>A <see cref="Task"/> containing the cached conversion object.</returns>
		Task<TCacheObject> RefreshItem(Guid id);

		/// <summary>
		/// Delete the cache item using it's Id.
		/// </summary>
		/// <param name="id">The unique key to delete in the cache.</param>
		void DeleteItem(Guid id);

		/// <summary>
		/// Attempt to retrieve the item from the cache.
		/// If the item is not present in the cache, returns null.
		/// </summary>
		/// <param name="id">The unique key to search for in the cache.</param>
		/// <returns>Returns a <see cref="TCacheObject"/> object from the cache.</returns>
		TCacheObject GetItem(Guid id);
	}

	public interface ITacticNameProvider
	{
		string GetName(Guid id);
	}
}
