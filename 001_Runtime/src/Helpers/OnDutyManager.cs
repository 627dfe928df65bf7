using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using System;
using System.Runtime.Caching;

namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    /// <summary>
    /// This class maintains the ON Duty status of each Schedule object as cached items in
    /// a <see cref="MemoryCache"/>.
    /// </summary>
    internal class OnDutyManager : IOnDutyManager, IDisposable
    {
        #region Singleton	

        /// <summary>
        /// Created eagerly and never replaced, so the whole process shares one cache of ON Duty
        /// schedules.
        /// </summary>
        private static readonly OnDutyManager Instance = new OnDutyManager();

        public static OnDutyManager Singleton
        {
            get { return OnDutyManager.Instance; }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// After Dispose this is null, so later calls fail inside their try blocks and are logged.
        /// IsScheduleOnDuty then reports true.
        /// </summary>
        private MemoryCache _cache = new MemoryCache("onDutyManager");

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the logger to be used by this class.
        /// </summary>
        public ILogger Logger { get; set; } = new RuntimeLogger();

        #endregion

        #region Constructor

        private OnDutyManager()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a Schedule, by its unique identifier, as a cached item with an absolute expiration
        /// date to indicate until when this object is considered as ON Duty.
        /// </summary>
        /// <remarks>
        /// If the Schedule already exists then only its expiration date is updated.
        /// </remarks>
        /// <param name="scheduleId"></param>
        /// <param name="expirationTime"></param>
        public bool AddOrUpdateSchedule(Guid scheduleId, DateTime expirationTime)
        {
            try
            {
                // The key is the Guid's string form. Set replaces an existing entry, so adding the
                // same id again only moves its expiration.
                var item = new CacheItem(scheduleId.ToString(), scheduleId);
                // The DateTime converts implicitly to DateTimeOffset. A Utc value keeps offset
                // zero; a Local or Unspecified value is taken as local time.
                var policy = new CacheItemPolicy() { AbsoluteExpiration = expirationTime };

                _cache.Set(item, policy);

                Logger.Log(LogType.Trace, LogCategory.EventMessage, string.Format("Schedule {0} is placed ON Duty up to {1} period.", scheduleId, expirationTime));

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, ErrorCategory.ApplicationError);
                return false;
            }

        }

        /// <summary>
        /// Removes the Schedule, specified by it's unique identifier, as a cached item.
        /// </summary>
        /// <param name="scheduleId"></param>
        public void RemoveSchedule(Guid scheduleId)
        {
            try
            {
                // The trace entry below is written whether or not the schedule was present.
                if (_cache.Contains(scheduleId.ToString()))
                {
                    _cache.Remove(scheduleId.ToString());
                }

                Logger.Log(LogType.Trace, LogCategory.EventMessage, string.Format("Schedule {0} is removed from ON Duty status.", scheduleId));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, ErrorCategory.ApplicationError);
            }

        }

        /// <summary>
        /// Indicates if the Schedule, identified by specified Id, is ON Duty.
        /// </summary>
        /// <param name="scheduleId"></param>
        /// <returns>True if specified Schedule is ON Duty; otherwise False.  If an error occurs then True.</returns>
        public bool IsScheduleOnDuty(Guid scheduleId)
        {
            try
            {
                // Entries past their absolute expiration are not found, so an expired schedule
                // reads as not ON Duty.
                return _cache.Contains(scheduleId.ToString());
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, ErrorCategory.ApplicationError);
                // Failures deliberately count as ON Duty.
                return true;
            }

        }

        #endregion

        #region Implement IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_cache != null)
                {
                    _cache.Dispose();
                }

                // Cleared so that a second Dispose call does nothing.
                _cache = null;
            }
        }

        #endregion
    }
}
