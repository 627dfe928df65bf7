/*
 * Checks that a schedule is on duty during its appointment and the repeats of that appointment.
 * Each case stores a schedule of one appointment, with or without one recurrence rule, and has the
 * runtime's schedule cache load it. It then asks ScheduleHelper whether the schedule is on duty at
 * one instant. The cases pair an instant inside a single appointment or a recurrence with an
 * instant just outside it.
 */
using System;
using System.Collections.Generic;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.Dispatcher.Runtime.Cache;
using TELTATRA.Dispatcher.Runtime.Helpers;
using Xunit;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// Runs in the runtime collection because storing and loading schedules goes through the
    /// DataStore and ScheduleCache singletons of the fixture's running runtime.
    /// </summary>
    [Collection(RuntimeCollection.Name)]
    public class ScheduleHelperTests
    {
        /// <summary>
        /// This value is a Wednesday at midnight. The weekly case and the third-Wednesday case
        /// depend on that weekday.
        /// </summary>
        private static readonly DateTime Wednesday = new DateTime(2026, 3, 4);

        /// <summary>
        /// A schedule of one appointment from <paramref name="start"/> for <paramref name="hours"/>, recurring as <paramref name="recurrence"/>
        /// (no recurrence when null), stored and loaded into the runtime's schedule cache through the DispatcherService.
        /// </summary>
        private static Guid Schedule(DateTime start, int hours, RecurrenceDto recurrence)
        {
            // The new ScheduleDto has an empty Id, so Store gives it a fresh one, and no two cases
            // share a cached schedule.
            var schedule = RuntimeFixture.Store(new ScheduleDto
            {
                Name = "Test schedule",
                AppointmentCollection = new List<AppointmentDto>
                {
                    new AppointmentDto
                    {
                        Id = Guid.NewGuid(),
                        Start = start,
                        End = start.AddHours(hours),
                        RecurrenceCollection = recurrence == null ? new List<RecurrenceDto>() : new List<RecurrenceDto> { recurrence }
                    }
                }
            });
            // Result blocks until the cache refresh finishes. The assertion stops the case here if
            // nothing was loaded for the id.
            Assert.NotNull(ScheduleCache.Singleton.RefreshItem(schedule.Id).Result);
            return schedule.Id;
        }

        /// <summary>
        /// The defaults describe a rule on every weekday with interval 1, no day of month, weeks
        /// starting on Sunday and MonthOfYear 0. Each case overrides only what its rule needs.
        /// </summary>
        private static RecurrenceDto Every(string frequency, string days = "AllDays", int? dayOfMonth = null, int interval = 1, int? dayOrdinal = null, int monthOfYear = 0) =>
            new RecurrenceDto { Id = Guid.NewGuid(), Frequency = frequency, Interval = interval, DaysOfWeekMask = days, DayOfMonth = dayOfMonth, FirstDayOfWeek = DayOfWeek.Sunday,
                DayOrdinal = dayOrdinal, MonthOfYear = monthOfYear };

        /// <summary>
        /// Each row gives the appointment start, its length in hours, the recurrence or null, the
        /// instant to test and the expected on-duty result.
        /// </summary>
        public static IEnumerable<object[]> Cases()
        {
            // appointment start, hours, recurrence, instant, on duty
            yield return new object[] { Wednesday.AddHours(8), 4, null, Wednesday.AddHours(10), true };
            yield return new object[] { Wednesday.AddHours(8), 4, null, Wednesday.AddHours(13), false };
            // A daily rule from 22:00 for one hour covers 22:30 on the test Wednesday. The next
            // row's 21:00 falls before that window.
            yield return new object[] { new DateTime(2026, 1, 1, 22, 0, 0), 1, Every("Daily"), Wednesday.AddHours(22.5), true };
            yield return new object[] { new DateTime(2026, 1, 1, 22, 0, 0), 1, Every("Daily"), Wednesday.AddHours(21), false };
            // The appointment runs from 9:00 to 17:00 on Mondays and Wednesdays. So 10:00 on
            // Wednesday is on duty, and 10:00 the next day, a Thursday, is not.
            yield return new object[] { new DateTime(2026, 1, 5, 9, 0, 0), 8, Every("Weekly", "Monday, Wednesday"), Wednesday.AddHours(10), true };
            yield return new object[] { new DateTime(2026, 1, 5, 9, 0, 0), 8, Every("Weekly", "Monday, Wednesday"), Wednesday.AddDays(1).AddHours(10), false };
            // The appointment runs from 6:00 to 18:00 on day 15 of every month. So noon on the
            // 15th is on duty two months later, and noon on the 16th is not.
            yield return new object[] { new DateTime(2026, 1, 15, 6, 0, 0), 12, Every("Monthly", dayOfMonth: 15), new DateTime(2026, 3, 15, 12, 0, 0), true };
            yield return new object[] { new DateTime(2026, 1, 15, 6, 0, 0), 12, Every("Monthly", dayOfMonth: 15), new DateTime(2026, 3, 16, 12, 0, 0), false };
            // every other year: on 15 March, and on the third Wednesday of March
            yield return new object[] { new DateTime(2024, 3, 15, 6, 0, 0), 12, Every("Yearly", dayOfMonth: 15, interval: 2), new DateTime(2025, 3, 15, 12, 0, 0), false };
            // With interval 2, the rule matches only every second year from the start. So one year
            // later is off duty and two years later is on duty.
            yield return new object[] { new DateTime(2024, 3, 15, 6, 0, 0), 12, Every("Yearly", dayOfMonth: 15, interval: 2), new DateTime(2026, 3, 15, 12, 0, 0), true };
            yield return new object[] { new DateTime(2024, 3, 20, 8, 0, 0), 8, Every("Yearly", "Wednesday", interval: 2, dayOrdinal: 3, monthOfYear: 3), new DateTime(2025, 3, 19, 10, 0, 0), false };
            // The test Wednesday is the first Wednesday of its month, month 3. Adding 14 days
            // gives the third Wednesday, which falls inside 8:00 to 16:00 two years after the
            // start.
            yield return new object[] { new DateTime(2024, 3, 20, 8, 0, 0), 8, Every("Yearly", "Wednesday", interval: 2, dayOrdinal: 3, monthOfYear: 3), Wednesday.AddDays(14).AddHours(10), true };
        }

        [Theory]
        [MemberData(nameof(Cases))]
        public void ScheduleIsOnDutyDuringItsAppointmentsAndTheirRecurrences(DateTime start, int hours, RecurrenceDto recurrence, DateTime instant, bool onDuty)
        {
            var scheduleId = Schedule(start, hours, recurrence);

            // Each case uses a new ScheduleHelper, with the id stored for that case only.
            Assert.Equal(onDuty, new ScheduleHelper().IsOnDuty(scheduleId, instant));
        }
    }
}
