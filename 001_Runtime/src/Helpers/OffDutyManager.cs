/*
 * Keeps one process-wide, in-memory set of schedule ids marked off duty, each entry removed by the
 * cache at its own absolute expiration time. AddOrUpdateSchedule stores an entry keyed by the id's
 * string form, IsScheduleOffDuty reports whether it is still present, and RemoveSchedule clears it
 * early. Failures are logged and never thrown, and queries then answer false.
 */
using System;
using System.Runtime.Caching;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;

namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    internal class OffDutyManager : IOffDutyManager, IDisposable
    {
        #region Private Static

        /// <summary>
        /// Built at type initialization; with the private constructor, this is the only instance.
        /// </summary>
        private static readonly OffDutyManager Instance = new OffDutyManager();

        #endregion

        #region Private Variables

        private MemoryCache _cache = new MemoryCache("offDutyManager");

        #endregion

        #region Public Properties

        public ILogger Logger { get; set; } = new RuntimeLogger();

        public static OffDutyManager Singleton => Instance;

        #endregion

        #region Constructors

        private OffDutyManager()
        {
          
        }
        #endregion

        #region Public Methods

        public bool AddOrUpdateSchedule(Guid scheduleId, DateTime expirationTime)
        {
            try
            {
                var item = new CacheItem(scheduleId.ToString(), scheduleId);
                // The DateTime converts implicitly to the DateTimeOffset this property takes.
                var policy = new CacheItemPolicy { AbsoluteExpiration = expirationTime };
                // Set replaces any entry with the same key, so a repeated call moves its
                // expiration to the new time.
                _cache.Set(item, policy);
                Logger.Log(LogType.Debug, 0, $"Schedule {scheduleId} is placed OFF Duty up to {expirationTime} period.");

                return true;
            }
            catch (Exception e)
            {
                Logger.LogException(e,0);
                return false;
            }
        }

        public void RemoveSchedule(Guid scheduleId)
        {
            try
            {
                if (_cache.Contains(scheduleId.ToString()))
                {
                    _cache.Remove(scheduleId.ToString());
                }
                Logger.Log(LogType.Debug, 0, $"Schedule {scheduleId} is removed from OFF Duty status.");

            }
            catch (Exception e)
            {
                Logger.LogException(e,0);
            }
        }

        public bool IsScheduleOffDuty(Guid scheduleId)
        {
            try
            {
                // An entry past its expiration counts as absent here, so the schedule stops being
                // off duty with no call to RemoveSchedule.
                return _cache.Contains(scheduleId.ToString());
            }
            catch (Exception e)
            {
                Logger.LogException(e,0);
                return false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cache?.Dispose();
                // Nulling the field lets a second Dispose call pass through the null check.
                _cache = null;
            }
        }
        #endregion
    }
}
