using System;

namespace TELTATRA.Dispatcher.Runtime.Helpers {
    using System.Timers;
    using TELTATRA.BusinessCore.Interfaces;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Log;
    using TELTATRA.Dispatcher.Runtime.DispatcherRt;
    using TELTATRA.Dispatcher.Runtime.Proxies;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects;

    /// <summary>
    /// A Schedule Helper which is used for the case where at least one schedule must be on-duty
    /// in order for a box to be considered on duty.
    /// </summary>
    public interface IOnDutyManager {
        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>
        /// A logger.
        /// </value>
        ILogger Logger { get; set; }

        /// <summary>
        /// Adds Or Update The schedule
        /// </summary>
        /// <param name="scheduleId">The schedule id to be check and add</param>
        /// <param name="expirationTime">The Start time of the window in OnDuty</param>
        /// <returns>return the general result</returns>
        bool AddOrUpdateSchedule(Guid scheduleId, DateTime expirationTime);

        /// <summary>
        /// Removes the schedule.
        /// </summary>
        /// <param name="scheduleId">The schedule id to be removed</param>
        void RemoveSchedule(Guid scheduleId);

        /// <summary>
        /// Whether the schedule is OnDuty
        /// </summary>
        /// <param name="scheduleId">The schedule id to be fetach for OnDuty</param>
        /// <returns>Return True if the schedule is OnDuty, false otherwise</returns>
        bool IsScheduleOnDuty(Guid scheduleId);
    }
}
