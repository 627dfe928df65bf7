/*
 * Keeps process-wide in-memory caches of general connections and contacts, keyed by Id, behind a
 * single shared instance. RefreshAll rebuilds both caches from the collection fetches and then
 * starts the timer. From then on the timer resyncs only the connection cache, every two minutes.
 * Lookups read only the caches and never fetch. ResetConnection reloads a single connection on
 * demand. Every insert goes through a validity check, so invalid objects are logged and left out
 * of the cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Contact;
using TELTATRA.Dispatcher.Business.GeneralConnection;

namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    public class ConnectionProvider : IDisposable
    {
        /// <summary>
        /// Created once when the type is initialised; Singleton hands out this one instance.
        /// </summary>
        private static readonly ConnectionProvider _instance = new ConnectionProvider();

        /// <summary>
        /// Created lazily by the Timer property and set back to null by Dispose, so reading Timer
        /// after Dispose creates a new one.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Static, so every instance shares this cache, and Dispose on any instance clears it.
        /// </summary>
        private static ConcurrentDictionary<Guid, IGeneralConnection> _connectionInfoCache = new ConcurrentDictionary<Guid, IGeneralConnection>();
        private static ConcurrentDictionary<Guid, ContactView> _contactCache = new ConcurrentDictionary<Guid, ContactView>();

        public static ConnectionProvider Singleton => _instance;

        /// <summary>
        /// The first read creates the timer with a 120000 ms interval (two minutes) and wires
        /// TimeElapsed to it; it does not start the timer.
        /// </summary>
        public Timer Timer
        {
            get
            {
                if (_timer == null)
                {
                    _timer = new Timer(120000);
                    _timer.Elapsed += TimeElapsed;
                }

                return _timer;
            }
        }

        public async Task<GenericResult> RefreshAll()
        {
            try
            {
                // The timer is stopped so a timed resync cannot run while the caches are cleared
                // and refilled.
                Timer.Stop();

                // connections
                var connectionsResult = await GeneralConnectionViewCollection.FetchAllAsync();
                // On failure this returns before Clear, so the previous connection cache is kept.
                if (!connectionsResult.Succeeded)
                {
                    Logger.Log(LogType.Error, 0,
                        "Error occurred while fetching GeneralConnectionViewCollection object. Please verify all the runtime services are running properly and SQL server is available and running.");
                    return connectionsResult;
                }
                // The cache is cleared and refilled, not merged, so connections missing from the
                // fetch are dropped; fetched items that fail validation are also left out.
                _connectionInfoCache.Clear();
                foreach (var item in connectionsResult.Result)
                {
                    AddOrUpdateCacheItem(item);
                }

                // Contacts
                var contactsResult = await Business.Contact.ContactViewCollection.FetchAllAsync();
                // If contacts fail here, the connection cache has already been rebuilt, so only
                // the contact cache keeps its old content.
                if (!contactsResult.Succeeded)
                {
                    Logger.Log(LogType.Error, 0,
                        "Error occurred while fetching ContactViewCollection object. Please verify all the runtime services are running properly and SQL server is available and running.");
                    return contactsResult;
                }
                _contactCache.Clear();
                foreach (var item in contactsResult.Result)
                {
                    AddOrUpdateCacheItem(item);
                }

                // On full success the connection fetch result is what the caller gets back.
                return connectionsResult;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return new GenericResult(ex);
            }
            finally
            {
                // Runs on success, failure and exception alike, so the first RefreshAll call is
                // what starts the periodic resync.
                Timer.Start();
            }
        }

        /// <summary>
        /// Returns a list copied from the cache, so later cache changes don't affect the caller's
        /// copy.
        /// </summary>
        public IEnumerable<IGeneralConnection> GetAllConnections()
        {
            return _connectionInfoCache?.Values?.ToList();
        }

        public IEnumerable<ContactView> GetAllContacts()
        {
            return _contactCache?.Values?.ToList();
        }

        /// <summary>
        /// connectionType is used only in the log message; the lookup is by Id alone. A cache miss
        /// returns null, and a hit is copied into a new ConnectionInfo.
        /// </summary>
        public ConnectionInfo GetConnectionInfo(Guid connectionId, string connectionType)
        {
            if (connectionId == Guid.Empty)
                return null;

            try
            {
                if (_connectionInfoCache.TryGetValue(connectionId, out var connection))
                    return new ConnectionInfo(connection.Id, connection.Type, connection.Name, connection.ConnectionString);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, 0, $"A connection could not be fetched for type '{connectionType}' with id {connectionId}.");
            }
            return null;
        }

        /// <summary>
        /// If the cached connection has a null AssociatedSchedule, the NullReferenceException is
        /// caught, logged, and Guid.Empty is returned, the same as a cache miss.
        /// </summary>
        public Guid GetAssociatedScheduleId(Guid connectionId, string connectionType)
        {
            if (connectionId == Guid.Empty)
                return Guid.Empty;

            try
            {
                if (_connectionInfoCache.TryGetValue(connectionId, out var connectionProfile))
                    return connectionProfile.AssociatedSchedule.Id;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, 0, $"A connection schedule ID could not be fetched for type '{connectionType}' with id {connectionId}.");
            }
            return Guid.Empty;
        }

        /// <summary>
        /// connectionId must not be null, because Trim is called on it outside any catch.
        /// GetModuleType serves only as a filter for known types, and the untrimmed connectionType
        /// is what gets passed on to the fetch.
        /// </summary>
        public void ResetConnection(string connectionId, string connectionType)
        {
            if (Guid.TryParse(connectionId.Trim(), out var connectionGuid)
                && !string.IsNullOrEmpty(GetModuleType(connectionType)))
            {
                // The returned connection is discarded; failures are logged inside
                // AddOrUpdateItem.
                AddOrUpdateItem(connectionGuid, connectionType).RunSync();
            }
        }
        #region Private Methods
        /// <summary>
        /// Matching is trimmed and case-insensitive, so " sms " gives "SMS" while "fax" or null
        /// give an empty string.
        /// </summary>
        private string GetModuleType(string connectionType)
        {
            if (string.IsNullOrEmpty(connectionType))
                return string.Empty;

            switch (connectionType.Trim().ToUpperInvariant())
            {
                case "EMAIL":
                     return "Email";
                case "SMS":
                    return "SMS";
                case "VOICE":
                    return "Voice";
                case "MOBILE":
                    return "Mobile";
                case "MOBILE911":
                    return "Mobile911";
            }

            return string.Empty;
        }

        /// <summary>
        /// If the fetch fails, this logs and returns null without touching the cache, so any
        /// existing entry for that Id stays.
        /// </summary>
        private async Task<IGeneralConnection> AddOrUpdateItem(Guid connectionId, string connectionType)
        {
            var result =
                await GeneralConnectionView.FetchByIdAndType(connectionId, connectionType);

            if (!result.Succeeded)
            {
                Logger.Log(LogType.Error, 0,
                        "Error occurred while fetching GeneralConnectionView object. Please verify all the runtime services are running properly and SQL server is available and running.");
                return null;
            }

            return AddOrUpdateCacheItem(result.Result);
        }

        /// <summary>
        /// An invalid object returns null and is not stored, so a cached entry with the same Id is
        /// kept. A valid one replaces the whole stored object.
        /// </summary>
        protected IGeneralConnection AddOrUpdateCacheItem(IGeneralConnection businessObject)
        {
            if (!IsBusinessObjectValid(businessObject))
                return null;

            return _connectionInfoCache
                .AddOrUpdate(businessObject.Id, businessObject,
                (guid, connection) => businessObject);
        }
        private ContactView AddOrUpdateCacheItem(ContactView businessObject)
        {
            if (!IsBusinessObjectValid(businessObject))
                return null;

            return _contactCache
                .AddOrUpdate(businessObject.Id, businessObject,
                (guid, contact) => businessObject);
        }

        /// <summary>
        /// Null, !IsValid or IsEmpty each count as invalid; for null the Id prints as empty in the
        /// log.
        /// </summary>
        public bool IsBusinessObjectValid(IGeneralConnection businessObject)
        {
            var valid = businessObject != null && businessObject.IsValid && !businessObject.IsEmpty;
            if (!valid)
            {
                Logger.Log(LogType.Error, 0,
                    $"{typeof(GeneralConnectionView)} with id {businessObject?.Id} is not in valid state. This notification policy will be ignored. Alarms associated with this notification policy will not be processed.");
            }

            return valid;
        }
        public bool IsBusinessObjectValid(ContactView businessObject)
        {
            var valid = businessObject != null && businessObject.IsValid && !businessObject.IsEmpty;
            if (!valid)
            {
                Logger.Log(LogType.Error, 0,
                    $"{typeof(ContactView)} with id {businessObject?.Id} is not in valid state. This notification policy will be ignored. Alarms associated with this notification policy will not be processed.");
            }

            return valid;
        }

        private async void TimeElapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped so a slow fetch cannot overlap the next tick; it is started
            // again at the end on every path through this handler.
            Timer.Stop();

            var result =
                await GeneralConnectionViewCollection.FetchAllAsync();

            if (!result.Succeeded)
            {
                Logger.Log(LogType.Error, 0,
                        "Error occurred while fetching GeneralConnectionViewCollection object. Please verify all the runtime services are running properly and SQL server is available and running.");
            }
            else
            {
                // Snapshot of the entries before the fetch; whatever remains after matching
                // belongs to Ids the fetch no longer returns. Example: cache {A,B}, fetch {B,C}
                // gives B replaced, C added, A left over and removed.
                var existingItems = _connectionInfoCache.Values.ToList();
                foreach (GeneralConnectionView businessObject in result.Result)
                {
                    // An invalid fetched item is not stored, but it is still removed from the
                    // leftovers below, so its older cached version survives.
                    AddOrUpdateCacheItem(businessObject);
                    var matchingItem = existingItems.Find(o => o.Id == businessObject.Id);
                    if (matchingItem != null)
                    {
                        existingItems.Remove(matchingItem);
                    }
                }

                foreach (IGeneralConnection businessObject in existingItems)
                {
                    _connectionInfoCache.TryRemove(businessObject.Id, out var _);
                }
            }

            // This line is logged even when the fetch failed and the cache was left unchanged.
            // Contacts are never resynced here, only in RefreshAll.
            Logger.Log(LogType.Info, 0,
            "Connection cache refreshed.");
            Timer.Start();
        }
        #endregion Private Methods

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work, since there is no finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_timer != null)
            {
                // Unhooking before stopping keeps a pending tick from reaching this instance once
                // the timer is gone.
                _timer.Elapsed -= TimeElapsed;
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
            // clear the connection info during process tearDown.
            _connectionInfoCache.Clear();
            _contactCache.Clear();
        }
        #endregion IDisposable Support
    }
}
