namespace TELTATRA.Dispatcher.Runtime.Helpers {
    using System;
    using System.Timers;
    using TELTATRA.BusinessCore.Interfaces;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Log;

    /// <summary>
    /// A Schedule Helper which is used for the case where all schedules must be off-duty
    /// in order for a box to be considered off duty.
    /// </summary>
    public interface IOffDutyManager {
        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>
        /// A logger.
        /// </value>
        ILogger Logger { get; set; }

        /// <summary>
        /// Adds the or update a schedule.
        /// </summary>
        /// <param name="scheduleId">The scheduleId to be checked and registered</param>
        /// <param name="expirationTime">The OnDuty start time for schedules to be checked</param>
        /// <returns>
        /// True, if success
        /// False, if fail
        /// </returns>
        bool AddOrUpdateSchedule(Guid scheduleId, DateTime expirationTime);

        /// <summary>
        /// Removes the schedule.
        /// </summary>
        /// <param name="scheduleId">The schedule to have be removed</param>
        void RemoveSchedule(Guid scheduleId);

        /// <summary>
        /// Judged whether a box is off duty or not. 
        /// </summary>
        /// <param name="scheduleId">The scheduleId to checek</param>
        /// <returns>
        /// True, if the schedule belongs to the box is off duty
        /// </returns>
        bool IsScheduleOffDuty(Guid scheduleId);
    }
}
