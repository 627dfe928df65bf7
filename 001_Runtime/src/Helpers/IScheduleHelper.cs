namespace TELTATRA.Dispatcher.Runtime.Helpers {
    using System;
    using TELTATRA.BusinessCore;
    using TELTATRA.Dispatcher.Runtime.RuntimeObjects;

    /// <summary>
    /// The main whole system schedule helper.
    /// This is used by the Dispatcher runtime to track the on/off duty
    /// state of schedules.
    /// </summary>
    public interface IScheduleHelper {
        /// <summary>
        /// Tests the given connection to see whether its schedule is active.
        /// </summary>
        /// <param name="connectionId">connection ID</param>
        /// <param name="connectionType">telephone, ip or email</param>
        /// <returns>True, if connection is On Duty.</returns>
        bool IsConnectionOnDuty(Guid connectionId, string connectionType);

        /// <summary>
        /// Tests the given connection to see whether its schedule is active
        /// </summary>
        /// <param name="connectionId">connection ID</param>
        /// <param name="connectionType">telephone, ip or email</param>
        /// <param name="instant">Time</param>
        /// <returns>True, if The connection is OnDuty</returns>
        bool IsConnectionOnDuty(Guid connectionId, string connectionType, DateTime instant);

        /// <summary>
        /// Tests whether the scheduale ID represents a Schedule object that is on duty.
        /// </summary>
        bool IsOnDuty(Guid scheduleId);

        /// <summary>
        /// Tests whether the scheduale ID represents a Schedule object,
        /// and a given DateTime is "during" such schedule.
        /// </summary>
        /// <param name="scheduleId">Schedule ID</param>
        /// <param name="instant">Time</param>
        bool IsOnDuty(Guid scheduleId, DateTime instant);
    }
}
