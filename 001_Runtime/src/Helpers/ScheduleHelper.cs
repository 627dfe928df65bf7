using System;
using System.Linq;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.Dispatcher.Business.Enumerations;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Business.Schedule;
using TELTATRA.Dispatcher.Runtime.Cache;

namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    public class ScheduleHelper : IScheduleHelper
    {
        private readonly object _propLock = new object();

        #region Properties

        public ILogger Logger { get; set; } = new RuntimeLogger();

        public IOnDutyManager OnDutyManager { get; set; } = Helpers.OnDutyManager.Singleton;

        public IOffDutyManager OffDutyManager { get; set; } = Helpers.OffDutyManager.Singleton;

        public IObjectFactory<ISchedule> ScheduleFactory { get; set; } = new GenericObjectFactory<ScheduleView, ISchedule>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether or not a connection is on its assigned schedule (determined by looking 
        /// up the connection from PersistenceProvider).
        /// </summary>
        /// <param name="connectionId">The GeneralConnection.Id</param>
        /// <param name="connectionType">The sub-tupe of the overall connection </param>
        /// <returns></returns>
        public bool IsConnectionOnDuty(Guid connectionId, string connectionType)
        {
            return IsConnectionOnDuty(connectionId, connectionType, DateTime.Now);
        }

        /// <summary>
        /// Using the specified instant (which is typically used only in automated tests), determines 
        /// whether or not a connection is on its assigned schedule (determined by looking up 
        /// the connection from PersistenceProvider).
        /// </summary>
        /// <param name="connectionId">The GeneralConnection.Id</param>
        /// <param name="connectionType">The sub-tupe of the overall connection </param>
        /// <param name="instant">The date/time to evaluate.</param>
        /// <returns></returns>
        public bool IsConnectionOnDuty(Guid connectionId, string connectionType, DateTime instant)
        {
            try
            {
                Guid scheduleId = Guid.Empty;
                lock (_propLock)
                {
                    scheduleId = ConnectionProvider.Singleton.GetAssociatedScheduleId(connectionId, connectionType);
                }
                // An empty id means no schedule was found for the connection. That case, and any
                // exception, count as on duty, so a lookup failure never takes a connection off
                // duty.
                if (Guid.Empty == scheduleId)
                {
                    Logger.Log(LogType.Error, 0, string.Format("ScheduleHelper failed to load GeneralConnection of type {0} with id {1}; assuming connection is on duty", connectionType, connectionId));
                    return true;
                }
                return IsOnDuty(scheduleId, instant);
            }
            catch (Exception e)
            {
                Logger.LogException(e,0);
                return true;
            }
        }

        /// <summary>
        /// Determines whether or not the specified schedule is on duty at the specified date/time.
        /// </summary>
        /// <param name="scheduleId">The schedule id, which can be found on ConnectionPoint from the 
        /// universal classes.
        /// <param name="instant">DateTime.Now, unless that parameter is used to override the current time (e.g., during testing).
        /// </param>
        /// <returns></returns>
        public bool IsOnDuty(Guid scheduleId)
        {
            return IsOnDuty(scheduleId, DateTime.Now);
        }

        /// <summary>
        /// Determines whether or not the specified schedule is on duty at the specified date/time.
        /// </summary>
        /// <param name="scheduleId">The schedule id, which can be found on ConnectionPoint from the 
        /// universal classes.
        /// <param name="instant">The date/time to evaluate.
        /// </param>
        /// <returns></returns>
        public bool IsOnDuty(Guid scheduleId, DateTime instant)
        {
            try
            {
                // The cached verdicts are keyed by schedule id only. instant changes the result
                // only when neither manager holds an entry, and the on-duty cache is consulted
                // first.
                if (OnDutyManager.IsScheduleOnDuty(scheduleId))
                    return true;

                if (OffDutyManager.IsScheduleOffDuty(scheduleId))
                    return false;

                ISchedule schedule;
                lock (_propLock)
                {
                    schedule = ScheduleCache.Singleton.GetItem(scheduleId);
                }

                // A missing or invalid schedule counts as on duty and is not cached, so it is
                // looked up again on the next call.
                if (schedule == null || !schedule.IsValid)
                {
                    Logger.Log(LogType.Warning, 0, string.Format("There was an error loading the schedule for {0} or the specified schedule is invalid. The schedule will be assumed to be on on duty.", scheduleId));
                    return true;
                }
                return IsOnDuty(schedule, instant);
            }
            catch (Exception e)
            {
                Logger.LogException(e, 0);
                return true;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether or not the specified schedule is on duty at the specified date/time.
        /// </summary>
        /// <param name="scheduleId">The schedule id, which can be found on ConnectionPoint from the 
        /// universal classes.
        /// <param name="instant">The date/time to evaluate.
        /// </param>
        /// <returns></returns>
        private bool IsOnDuty(ISchedule schedule, DateTime instant)
        {
            bool isOnDuty = false;
            DateTime startTimeNextMatchingAppointment = DateTime.Now;
            DateTime expirationTime = DateTime.MaxValue;
            foreach (IAppointment appointment in schedule.AppointmentCollection)
            {
                if (AppointmentMatches(appointment, instant, out startTimeNextMatchingAppointment))
                {
                    isOnDuty = true;
                    expirationTime = startTimeNextMatchingAppointment;
                    break;
                }
                if (expirationTime > startTimeNextMatchingAppointment)
                {
                    expirationTime = startTimeNextMatchingAppointment;
                }
            }

            // With no appointments the loop never runs and expirationTime would stay at MaxValue.
            // The off-duty verdict is cached for a year instead.
            if (!schedule.AppointmentCollection.Any())
            {
                expirationTime = DateTime.Now.AddYears(1);
            }

            // The expiration time can be when the start time of next appointment that 
            // should execute or it can be when this appointment in question ENDS so
            // that the system re-evaluated the next set of matching appointments.
            if (isOnDuty)
            {
                OnDutyManager.AddOrUpdateSchedule(schedule.Id, expirationTime);
            }
            else
            {
                OffDutyManager.AddOrUpdateSchedule(schedule.Id, expirationTime);
            }

            return isOnDuty;
        }

        /// <summary>
        /// Determines whether the ScheduleViewAppointment, in combination with
        /// its recurrence patterns, associated exceptions, and DayOfWeekMask,
        /// contain at least one match at the DateTime specified.
        /// </summary>
        /// <param name="appointment"></param>
        /// <param name="instant"></param>
        /// <returns></returns>
        private bool AppointmentMatches(IAppointment appointment, DateTime instant, out DateTime expirationTime)
        {
            // Start and end are pulled in by 1 ms because DateTimesOverlap includes both ends. An
            // 08:00–12:00 appointment then matches from 08:00:00.001 to 11:59:59.999, so it does
            // not match at exactly 12:00.
            DateTime originalStart = appointment.Start.AddMilliseconds(1);
            DateTime originalEnd = appointment.End.AddMilliseconds(-1);
            DateTime onDutyExpiration = DateTime.Now; // Dummy holder available to inner recursive methods.

            // If this is an all day event, set the times to 12:00:00 AM and 11:59:59 PM to avoid false positives.
            if (appointment.IsAllDayEvent)
            {
                // The trimmed dates are widened to whole days. An all-day event stored as 11/10
                // 00:00 to 11/11 00:00 has its end trimmed to 11/10 23:59:59.999, so it covers
                // only 11/10.
                originalStart = new DateTime(originalStart.Year, originalStart.Month, originalStart.Day, 0, 0, 0, 0);
                originalEnd = new DateTime(originalEnd.Year, originalEnd.Month, originalEnd.Day, 23, 59, 59, 999);
            }
            TimeSpan duration = originalEnd - originalStart;

            IRecurrence recurrence;
            lock (_propLock)
            {
                // Only the first recurrence is used; any further ones are ignored.
                recurrence = !appointment.RecurrenceCollection.Any() ? null : appointment.RecurrenceCollection.First();
            }

            // No recurrence, simply see if date falls into original range.
            if (null == recurrence)
            {
                bool appointmentMatches = DateTimesOverlap(originalStart, duration, instant);
                if (appointmentMatches)
                {
                    expirationTime = originalStart.Add(duration);
                    return appointmentMatches;
                }
                if (originalStart > instant)
                {
                    expirationTime = originalStart;
                    return appointmentMatches;
                }

                // If appointment is in the past, see if there's anything in the future. If so,
                // set an expiration.
                expirationTime = GetFutureExpirationTime();
                return appointmentMatches;
            }

            // Check for exceptions/edits
            bool editsMatch;
            lock (_propLock)
            {
                // Edited occurrences are checked as appointments in their own right, recursively.
                // Any stops at the first match, so onDutyExpiration holds that edit's expiry.
                editsMatch = recurrence.ExceptionCollection.Where(edit => edit.AssociatedAppointment != null).Any(exception => AppointmentMatches(exception.AssociatedAppointment, instant, out onDutyExpiration));
            }
            if (editsMatch)
            {
                expirationTime = onDutyExpiration;
                return true;
            }
            bool hasContainingException = false;
            lock (_propLock)
            {
                // An exception whose window (ExceptionDate plus the appointment duration) contains
                // the instant removes that occurrence. The result is off duty, but the recurrence
                // still runs to find the next expiry.
                hasContainingException = recurrence.ExceptionCollection.Any(exceptionOccurrence => DateTimesOverlap(exceptionOccurrence.ExceptionDate, duration, instant));
            }
            if (hasContainingException)
            {
                RecurrenceMatches(originalStart, duration, recurrence, instant, out expirationTime);
                return false;
            }
            // No exceptions/edits, check main recurrences.
            return RecurrenceMatches(originalStart, duration, recurrence, instant, out expirationTime);
        }

        /// <summary>
        /// Determines whether the specified ScheduleViewRecurrence contains at least one
        /// match at the DateTime specified.
        /// </summary>
        /// <param name="recurrencePattern"></param>
        /// <param name="instant"></param>
        /// <returns></returns>
        private bool RecurrenceMatches(DateTime start, TimeSpan duration, IRecurrence recurrence, DateTime instant, out DateTime expirationTime)
        {
            // The series has not begun, so the next check is due at its first start.
            if (start > instant)
            {
                expirationTime = start;
                return false;
            }

            // Determine the farthest-reaching recurrence and if it's passed, save that it's invalid. This allows
            // us to behave as though the schedule were set for forever so that the time-range search can occur properly
            // (e.g., don't short-circuit if the next applicable recurrence falls outside of the recurrence range associated
            // with the recurrences, because those recurrences could always be aggregated OUTSIDE of the appointments).
            DateTime date = recurrence.RecursUntil.GetValueOrDefault(new DateTime(9999, 12, 31));
            DateTime recursUntil = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
            if (recurrence.RecursUntil.HasValue)
            {
                // Adding the duration keeps an occurrence that starts on the last day and runs
                // past midnight. With RecursUntil 5 Mar and an 8-hour duration, instants up to 6
                // Mar 07:59:59.999 are still examined.
                DateTime extendedInstant = recursUntil + duration;
                if (instant > extendedInstant)
                {
                    expirationTime = GetFutureExpirationTime();
                    return false;
                }
            }

            switch (recurrence.Frequency)
            {
                case RecurrenceFrequency.Daily:
                    return DailyRecurrenceMatches(start, duration, recurrence, recursUntil, instant, out expirationTime);

                case RecurrenceFrequency.Weekly:
                    return WeeklyRecurrenceMatches(start, duration, recurrence, recursUntil, instant, out expirationTime);

                case RecurrenceFrequency.Monthly:
                    return MonthlyRecurrenceMatches(start, duration, recurrence, recursUntil, instant, out expirationTime);

                case RecurrenceFrequency.Yearly:
                    return YearlyRecurrenceMatches(start, duration, recurrence, recursUntil, instant, out expirationTime);

                default:
                    // An unknown frequency throws, and the public IsOnDuty catches it and reports
                    // on duty.
                    throw new NotSupportedException(
                        string.Format(DispatcherStringResources.Error_ScheduleRecurrenceFrequencyNotSupported,
                                      recurrence.Frequency));
            }
        }

        private bool DailyRecurrenceMatches(DateTime start, TimeSpan duration, IRecurrence recurrence,
                                            DateTime recursUntil, DateTime instant, out DateTime expirationTime)
        {
            // Step 1: Because we're dealing only with the full-day aspect of the appointment, find the occurrence
            // that "contains" the instant in question. For example, if there is an appointment at 11/10 from 8:00am to
            // 12:00pm, then we need to check the instant of 11/10 12:00:00.00001 (or whatever) - 11/11 8:00:00 to see if it falls in the period
            // from 8:00 to 12:00 on each day proceeding. The earliest period is the first matching one.
            int occurrenceCount = FastForwardToTargetDay(ref start, recurrence, instant);
            if ((recurrence.RecursUntil.HasValue && start > recursUntil) ||
                (recurrence.MaxOccurrences != null && occurrenceCount > recurrence.MaxOccurrences))
            {
                expirationTime = GetFutureExpirationTime();
                return false;
            }

            // With a day mask, days are stepped one at a time and filtered by the mask. Interval
            // applies only when every day is selected.
            int interval = recurrence.DaysOfWeekMask != RecurrenceDays.AllDays ? 1 : recurrence.Interval;

            //Step 2: Now move until we find the first match.
            while (start <= instant)
            {
                /* Need this fix because the daysOfWeekMask can exclude certain dates.  For
                 * example, imagine a task starts on Monday, occurs weekdays, every 2 days.  
                 * If at the end of this loop, we aren't at a day in the mask... however, if
                 * we blindly add 2 to that date, we lose our count and schedule things too
                 * early.
                 */
                if (DaysOfWeekMaskIncludesDayOfWeek(recurrence.DaysOfWeekMask, start.DayOfWeek))
                {
                    // Only days in the mask count toward MaxOccurrences. The limit trips when the
                    // count goes above it, so MaxOccurrences 5 still allows the fifth.
                    occurrenceCount++;
                    if ((recurrence.RecursUntil.HasValue && start > recursUntil) ||
                        (recurrence.MaxOccurrences != null && occurrenceCount > recurrence.MaxOccurrences))
                    {
                        expirationTime = GetFutureExpirationTime();
                        return false;
                    }
                    if (DateTimesOverlap(start, duration, instant))
                    {
                        expirationTime = start.Add(duration);
                        return true;
                    }
                }

                start = start.AddDays(interval);
            }

            // The walk passed the instant without a match, so the next candidate day, not
            // necessarily in the mask, becomes the expiry.
            expirationTime = start;
            return false;
        }

        /// <summary>
        /// This method takes the start date -- which is presumably in the past, and changes it to the first
        /// occurrence that could occur on the instant (ONLY considering the ideal day).
        /// </summary>
        /// <param name="start">The reference to the start date to modify.</param>
        /// <param name="recurrence">The recurrence.</param>
        /// <param name="instant">The instant.</param>
        /// <returns></returns>
        private int FastForwardToTargetDay(ref DateTime start, IRecurrence recurrence, DateTime instant)
        {
            // If the recurrence has a weird outline (e.g., not "all days"), use the week advancing method.
            if (recurrence.DaysOfWeekMask != RecurrenceDays.AllDays)
            {
                // A day mask other than AllDays is fast-forwarded by whole weeks with interval 1.
                return FastForwardToTargetWeek(ref start, instant, recurrence.FirstDayOfWeek, recurrence.DaysOfWeekMask, 1);
            }
            int adjustedOccurrenceCount = 0;
            DateTime startDay = new DateTime(start.Year, start.Month, start.Day);
            DateTime instantDay = new DateTime(instant.Year, instant.Month, instant.Day);
            // This is never negative, because RecurrenceMatches returns before this point when
            // start is after instant.
            int daysDifference = (instantDay - startDay).Days;

            // Just like in the calendar math, we check to see what the remainder is between the interval and the difference
            // between the months. If it's not zero, then we need to subtract it to arrive at a whole interval number
            // (e.g., a value that can be evenly divided by the provided recurrence interval).
            int remainder = daysDifference > 0 ? daysDifference % recurrence.Interval : 0;
            if (daysDifference >= remainder)
            {
                daysDifference -= remainder;
            }
            // Lastly, check to see if there's a leftover value. If there is, go backwards one "unit" (interval).
            if (daysDifference >= recurrence.Interval)
            {
                daysDifference -= recurrence.Interval;
            }

            adjustedOccurrenceCount = adjustedOccurrenceCount + (daysDifference / recurrence.Interval);
            // Now fast-forward "start" by this many days
            start = start.AddDays(daysDifference);
            return adjustedOccurrenceCount;
        }

        private bool WeeklyRecurrenceMatches(DateTime start, TimeSpan duration, IRecurrence recurrence,
                                             DateTime recursUntil, DateTime instant, out DateTime expirationTime)
        {
            // Fast-forward the start date by using FirstDayOfWeek.
            // The following method will also adjust occurrenceCount accordingly, so we don't have 
            // 100s of duplicative DateTimes/hits to process below. :-)
            int occurrenceCount = FastForwardToTargetWeek(ref start, instant, recurrence.FirstDayOfWeek, recurrence.DaysOfWeekMask, recurrence.Interval);
            if ((recurrence.RecursUntil.HasValue && start > recursUntil) ||
                (recurrence.MaxOccurrences != null && occurrenceCount > recurrence.MaxOccurrences))
            {
                expirationTime = GetFutureExpirationTime();
                return false;
            }

            // Keep adding a week until a day of week applies, then another day until 7 days pass. Repeat as necessary.
            while (start <= instant)
            {
                if (DaysOfWeekMaskIncludesDayOfWeek(recurrence.DaysOfWeekMask, start.DayOfWeek))
                {
                    occurrenceCount++;
                    if ((recurrence.RecursUntil.HasValue && start > recursUntil) ||
                        (recurrence.MaxOccurrences != null && occurrenceCount > recurrence.MaxOccurrences))
                    {
                        expirationTime = GetFutureExpirationTime();
                        return false;
                    }
                    if (DateTimesOverlap(start, duration, instant))
                    {
                        expirationTime = start.Add(duration);
                        return true;
                    }
                }
                start = start.AddDays(1);

                if (recurrence.FirstDayOfWeek == start.DayOfWeek)
                {
                    // The walk advances one day at a time, and reaching FirstDayOfWeek skips
                    // Interval − 1 further weeks. With Interval 2 and Sunday first, Saturday →
                    // Sunday jumps seven more days, so only every other week is examined.
                    start = start.AddDays((recurrence.Interval - 1) * 7);
                }
            }
            expirationTime = start;
            return false;
        }

        /// <summary>
        /// This method updates the start DateTime to what it should be after fast-forwarding to the
        /// target week.   THIS METHOD ASSUMES THAT THE INSTANT IS THE INSTANT IS IN QUESTION.
        /// </summary>
        /// <param name="start">The reference to the start date to modify.</param>
        /// <param name="daysOfWeekMask">The days mask.</param>
        /// <param name="interval">The interval.</param>
        /// <param name="instant">The instant.</param>
        private int FastForwardToTargetWeek(ref DateTime start, DateTime instant, DayOfWeek firstDayOfWeek, RecurrenceDays daysOfWeekMask, int interval)
        {
            DateTime preferredStart = start;
            int occurrenceCount = 0;

            // This calculation mimics the logic from the iCalendar RFC, which matches Outlook's behavior -- 
            // fast-forward to first day of week. There's a quirk in the process where those first "days" count as occurrences
            // if no days were selected in the first week (see: http://www.ietf.org/rfc/rfc2445.txt, section 4.3.10.3
            // for further detail), because the recurrence rule considered those (unselected) days present as "selected" placeholders.
            if (firstDayOfWeek != start.DayOfWeek)
            {
                // This walks to the next FirstDayOfWeek, counting selected days on the way, then
                // goes back 7 days. That lands on the week start on or before the original start,
                // keeping the time of day. A Wednesday start with Sunday first lands on the
                // preceding Sunday.
                while (firstDayOfWeek != start.DayOfWeek)
                {
                    if (DaysOfWeekMaskIncludesDayOfWeek(daysOfWeekMask, start.DayOfWeek))
                    {
                        occurrenceCount++;
                    }
                    start = start.AddDays(1);
                }

                start = start.AddDays(-7);
            }

            // With a recurrence should like "0 8 1/3" + one occurrence on... we need to skip ahead 3 weeks to evaluate 03/24 (three weeks after 3/3).
            // Since e.g., "1" is the initial interval, it's like saying "+2 from the first matching day."

            // Imagine it's 03/24, and the first occurrence ever was 01/05/2011, with each week day selected.
            DateTime startDay = new DateTime(start.Year, start.Month, start.Day);
            DateTime instantDay = new DateTime(instant.Year, instant.Month, instant.Day);
            int weeksDifference = (instantDay - startDay).Days / 7;

            // Just like in the calendar math, we check to see what the remainder is between the interval and the difference
            // between the months. If it's not zero, then we need to subtract it to arrive at a whole interval number
            // (e.g., a value that can be evenly divided by the provided recurrence interval).
            int remainder = weeksDifference > 0 ? weeksDifference % interval : 0;
            if (weeksDifference >= remainder)
            {
                weeksDifference -= remainder;
            }
            // Lastly, check to see if there's a leftover value. If there is, go backwards one "unit" (interval).
            if (weeksDifference >= interval)
            {
                // Example: interval 2 and 7 whole weeks. Remainder 1 gives 6, and stepping back
                // one interval gives 4, so start moves 28 days.
                weeksDifference -= interval;
            }
            if (weeksDifference != 0)
            {
                // DayOfWeek d is bit 1 << d (Sunday 1 … Saturday 64), so counting set bits gives
                // the selected days per week.
                int remainingDayBits = (int)daysOfWeekMask;
                int daysPerWeek = 0;
                while (remainingDayBits != 0)
                {
                    daysPerWeek += remainingDayBits & 1;
                    remainingDayBits >>= 1;
                }
                // Example: 4 weeks at interval 2 with weekdays selected adds (4/2 − 1) × 5 = 5 to
                // the days counted while aligning.
                occurrenceCount += (weeksDifference / interval - 1) * daysPerWeek;
                start = start.AddDays(weeksDifference * 7);
            }
            else // No need to move at all.
            {
                // With no whole interval to skip, the original start and a zero count are
                // restored, so no days before the series began are examined.
                start = preferredStart;
                occurrenceCount = 0;
            }

            return occurrenceCount;
        }

        private bool MonthlyRecurrenceMatches(DateTime start, TimeSpan duration, IRecurrence recurrence,
                                              DateTime recursUntil, DateTime instant, out DateTime expirationTime)
        {
            // DayOfMonth takes precedence over DayOrdinal; having neither set throws.
            if (recurrence.DayOfMonth != null)
            {
                return MonthlyRecurrenceMatchesDayOfMonth(ref start, ref duration, recurrence, recursUntil, instant, out expirationTime);
            }
            if (recurrence.DayOrdinal != null)
            {
                return MonthlyRecurrenceMatchesDayOrdinal(ref start, ref duration, recurrence, recursUntil, instant, out expirationTime);
            }
            throw new NotSupportedException(DispatcherStringResources.Error_ScheduleMonthlyRecurrenceTypeNotSupported);
        }

        private bool MonthlyRecurrenceMatchesDayOrdinal(ref DateTime start, ref TimeSpan duration,
                                                        IRecurrence recurrence,
                                                        DateTime recursUntil, DateTime instant, out DateTime expirationTime)
        {
            int occurrenceCount = 0;
            // There is no fast-forward, so every interval from the first month is visited and
            // counted. FindMatch reads only the year, month and time of start.
            while (start <= instant)
            {
                DateTime? exact = FindMatch(start, recurrence.DayOrdinal.Value, recurrence.DaysOfWeekMask);
                if (exact != null)
                {
                    occurrenceCount++;
                    if ((recurrence.RecursUntil.HasValue && exact > recursUntil) ||
                        (recurrence.MaxOccurrences != null && occurrenceCount > recurrence.MaxOccurrences))
                    {
                        expirationTime = GetFutureExpirationTime();
                        return false;
                    }
                    if (DateTimesOverlap(exact.Value, duration, instant))
                    {
                        expirationTime = exact.Value.Add(duration);
                        return true;
                    }
                }
                start = AddMonthsOrdinal(start, recurrence);
            }
            expirationTime = start;
            return false;
        }

        /// <summary>
        /// This method bumps a start DateTime forward by the interval (in months) specified in the
        /// recurrence. Like a typical calculation, this calculation first brings the start date to
        /// the first of the month it falls within, then adds the number of months for the recurrence
        /// to it. Finally, the logic determines the exact date based on a specific day ordinal (e.g.,
        /// "last monday of the month").
        /// </summary>
        /// <param name="start"></param>
        /// <param name="interval"></param>
        /// <param name="recurrence"></param>
        /// <returns></returns>
        private DateTime AddMonthsOrdinal(DateTime start, IRecurrence recurrence)
        {
            start = start.AddMonths(recurrence.Interval);

            //go to the first of the month...
            while (start.Day != 1)
                start = start.Subtract(new TimeSpan(1, 0, 0, 0));

            //then keep looking at the 'ith' DayOfWeek unless we're looking at the last day
            int currMonth;
            if (recurrence.DayOrdinal != -1)
            {
                // The loop steps past the nth selected day before its condition fails, hence the
                // step back. For the second Monday in a month starting on a Thursday, the count
                // reaches 2 on the 12th, start moves to the 13th, and it backs up to the 12th.
                for (int dayOfWeekInMonth = 0;
                     dayOfWeekInMonth < recurrence.DayOrdinal;
                     start = start.AddDays(1))
                {
                    if (((int) recurrence.DaysOfWeekMask & (1 << (int) start.DayOfWeek)) != 0)
                        dayOfWeekInMonth++;
                }
                //...then back up a day
                start = start.Subtract(new TimeSpan(1, 0, 0, 0));
            }
            else //get to the first day over a month ahead, then back up
            {
                // The -1 ordinal walks into the next month and steps back to the month's last day,
                // then back again to the nearest selected day, which is the last one in the month.
                currMonth = start.Month;

                while (start.Month == currMonth)
                    start = start.AddDays(1);

                //then back up to the the waiting DayOfWeek...
                start = start.Subtract(new TimeSpan(1, 0, 0, 0));
                while (((int) recurrence.DaysOfWeekMask & (1 << (int) start.DayOfWeek)) == 0)
                    start = start.Subtract(new TimeSpan(1, 0, 0, 0));
            }
            return start;
        }

        private bool MonthlyRecurrenceMatchesDayOfMonth(ref DateTime start, ref TimeSpan duration,
                                                        IRecurrence recurrence, DateTime recursUntil,
                                                        DateTime instant, out DateTime expirationTime)
        {
            int occurrenceCount = FastForwardToTargetMonth(ref start, recurrence, instant);
            if ((recurrence.RecursUntil.HasValue && start > recursUntil) ||
                (recurrence.MaxOccurrences != null && occurrenceCount > recurrence.MaxOccurrences))
            {
                expirationTime = GetFutureExpirationTime();
                return false;
            }
            int expectedDay = recurrence.DayOfMonth.Value;
            while (start <= instant)
            {
                // Months shorter than DayOfMonth are skipped and not counted. The day is set again
                // each time, so AddMonths clamping (31 Jan → 28 Feb) does not shift later months:
                // March still gets the 31st.
                if (DateTime.DaysInMonth(start.Year, start.Month) >= expectedDay)
                {
                    occurrenceCount++;
                    start = new DateTime(start.Year, start.Month, expectedDay, start.Hour, start.Minute, start.Second, start.Millisecond);
                    if ((recurrence.RecursUntil.HasValue && start > recursUntil) ||
                        (recurrence.MaxOccurrences != null && occurrenceCount > recurrence.MaxOccurrences))
                    {
                        expirationTime = GetFutureExpirationTime();
                        return false;
                    }
                    if (DateTimesOverlap(start, duration, instant))
                    {
                        expirationTime = start.Add(duration);
                        return true;
                    }
                }
                start = start.AddMonths(recurrence.Interval);
            }
            expirationTime = start;
            return false;
        }

        private int FastForwardToTargetMonth(ref DateTime start, IRecurrence recurrence, DateTime instant)
        {
            // Don't fast forward if it's a DayOfMonth > 28, because we'll be off a month or two,
            // due to month variations; level the playing field... ugly, but worth it.
            if (recurrence.DayOfMonth <= 28)
            {
                // Find the number of months between the instant and start
                int monthsDifference = ((instant.Year - start.Year) * 12) + (instant.Month - start.Month);

                // Just like in the calendar math, we check to see what the remainder is between the interval and the difference
                // between the months. If it's not zero, then we need to subtract it to arrive at a whole interval number
                // (e.g., a value that can be evenly divided by the provided recurrence interval).
                int remainder = monthsDifference > 0 ? monthsDifference % recurrence.Interval : 0;
                if (monthsDifference >= remainder)
                {
                    monthsDifference -= remainder;
                }
                // Lastly, check to see if there's a leftover value. If there is, go backwards one "unit" (interval).
                if (monthsDifference >= recurrence.Interval)
                {
                    monthsDifference -= recurrence.Interval;
                }
                // Example: Interval 3, start in March, instant in November of the same year. The 8
                // months minus remainder 2 give 6, and stepping back one interval gives 3. Start
                // moves to June with one occurrence (March) counted.
                start = start.AddMonths(monthsDifference);
                return monthsDifference / recurrence.Interval;
            }
            return 0;
        }

        private bool YearlyRecurrenceMatches(DateTime start, TimeSpan duration, IRecurrence recurrence,
                                             DateTime recursUntil, DateTime instant, out DateTime expirationTime)
        {
            if (recurrence.DayOfMonth != null)
            {
                return YearlyRecurrenceMatchesDayOfMonth(ref start, ref duration, recurrence, recursUntil, instant, out expirationTime);
            }
            if (recurrence.DayOrdinal != null)
            {
                return YearlyRecurrenceMatchesDayOrdinal(ref start, ref duration, recurrence, recursUntil, instant, out expirationTime);
            }
            throw new NotSupportedException(DispatcherStringResources.Error_OnlySupportsDayofMonthorDayOrdinal);
        }

        private bool YearlyRecurrenceMatchesDayOrdinal(ref DateTime start, ref TimeSpan duration,
                                                       IRecurrence recurrence,
                                                       DateTime recursUntil, DateTime instant, out DateTime expirationTime)
        {
            int occurrenceCount = 0;
            while (start <= instant)
            {
                DateTime? exact = FindMatch(start, recurrence.DayOrdinal.Value, recurrence.DaysOfWeekMask);
                if (exact != null)
                {
                    occurrenceCount++;
                    if ((recurrence.RecursUntil.HasValue && exact > recursUntil) ||
                        (recurrence.MaxOccurrences != null && occurrenceCount > recurrence.MaxOccurrences))
                    {
                        expirationTime = GetFutureExpirationTime();
                        return false;
                    }
                    if (DateTimesOverlap(exact.Value, duration, instant))
                    {
                        expirationTime = exact.Value.Add(duration);
                        return true;
                    }
                }
                start = AddYearOrdinal(start, recurrence);
            }
            expirationTime = start;
            return false;
        }

        private DateTime AddYearOrdinal(DateTime start, IRecurrence recurrence)
        {
            //skip the years between two occurrences, add a month, then keep adding until you have the right month
            start = start.AddYears(recurrence.Interval - 1).AddMonths(1);
            while (start.Month != recurrence.MonthOfYear)
                start = start.AddMonths(1);

            //go to the first of the month...
            while (start.Day != 1)
                start = start.Subtract(new TimeSpan(1, 0, 0, 0));

            //then keep looking at the 'ith' DayOfWeek unless we're looking at the last day
            int currMonth;
            if (recurrence.DayOrdinal != -1)
            {
                for (int dayOfWeekInMonth = 0;
                     dayOfWeekInMonth < recurrence.DayOrdinal;
                     start = start.AddDays(1))
                {
                    if (((int) recurrence.DaysOfWeekMask & (1 << (int) start.DayOfWeek)) != 0)
                        dayOfWeekInMonth++;
                }
                //...then back up a day
                start = start.Subtract(new TimeSpan(1, 0, 0, 0));
            }
            else //get to the first day over a month ahead, then back up
            {
                currMonth = start.Month;

                while (start.Month == currMonth)
                    start = start.AddDays(1);

                //then back up to the the waiting DayOfWeek...
                start = start.Subtract(new TimeSpan(1, 0, 0, 0));
                while (((int) recurrence.DaysOfWeekMask & (1 << (int) start.DayOfWeek)) == 0)
                    start = start.Subtract(new TimeSpan(1, 0, 0, 0));
            }
            return start;
        }

        private static bool YearlyRecurrenceMatchesDayOfMonth(ref DateTime start, ref TimeSpan duration, IRecurrence recurrence,
                                                       DateTime recursUntil, DateTime instant, out DateTime expirationTime)
        {
            // There is no fast-forward, and the month always stays that of start, since
            // MonthOfYear is not read here. For the 29th of February, AddYears clamps to the 28th,
            // non-leap years are skipped, and the 29th returns in leap years.
            int occurrenceCount = 0;
            int expectedDay = recurrence.DayOfMonth.Value;
            while (start <= instant)
            {
                if (DateTime.DaysInMonth(start.Year, start.Month) >= expectedDay)
                {
                    occurrenceCount++;
                    start = new DateTime(start.Year, start.Month, expectedDay, start.Hour, start.Minute, start.Second, start.Millisecond);
                    if ((recurrence.RecursUntil.HasValue && start > recursUntil) ||
                        (recurrence.MaxOccurrences != null && occurrenceCount > recurrence.MaxOccurrences))
                    {
                        expirationTime = GetFutureExpirationTime();
                        return false;
                    }
                    if (DateTimesOverlap(start, duration, instant))
                    {
                        expirationTime = start.Add(duration);
                        return true;
                    }
                }
                start = start.AddYears(recurrence.Interval);
            }
            expirationTime = start;
            return false;
        }

        private bool DaysOfWeekMaskIncludesDayOfWeek(RecurrenceDays daysOfWeekMask, DayOfWeek dayOfWeek)
        {
            // Sunday is bit 1 through Saturday bit 64, the same bits the shifts in
            // AddMonthsOrdinal and AddYearOrdinal test.
            int dowBitMask = (int) Math.Pow(2, (int) dayOfWeek);
            if (((int) daysOfWeekMask & dowBitMask) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This scans every day of the given month, keeping its time of day. dayOrdinal is 1-based
        /// and -1 means the last selected day. An ordinal past the count, such as a fifth Monday in
        /// a four-Monday month, gives null, so that month is skipped and not counted.
        /// </summary>
        private DateTime? FindMatch(DateTime month, int dayOrdinal, RecurrenceDays daysOfWeekMask)
        {
            DateTime tmpDate = new DateTime(month.Year, month.Month, 1, month.Hour, month.Minute, month.Second,
                                            month.Millisecond);
            DateTime? lastDayDate = null;
            int ordinalPos = 1;
            while (tmpDate.Month == month.Month)
            {
                if (DaysOfWeekMaskIncludesDayOfWeek(daysOfWeekMask, tmpDate.DayOfWeek))
                {
                    lastDayDate = tmpDate;
                    if (ordinalPos == dayOrdinal)
                    {
                        return tmpDate;
                    }
                    ordinalPos++;
                }
                tmpDate = tmpDate.AddDays(1);
            }
            return (dayOrdinal == -1) ? lastDayDate : null;
        }

        private static bool DateTimesOverlap(DateTime start, TimeSpan duration, DateTime instant)
        {
            // Both ends are inclusive: an instant anywhere from start to start + duration matches.
            return (start <= instant && (instant - start) <= duration);
        }

        private static DateTime GetFutureExpirationTime()
        {
            // The recheck is one day after the current clock, not after instant.
            return DateTime.Now.AddDays(1);
        }

        #endregion
    }
}
