/*
 * Describes the shape of a schedule. A schedule holds appointments, each appointment holds
 * recurrence rules, and each rule holds exception dates that may point to a replacement
 * appointment. The interfaces expose these levels as plain enumerables, and the CSLA-based view
 * classes implement them by reading registered managed properties. Where a view's collection
 * property is null, its explicit interface member returns an empty array instead. Code walking
 * from appointment to recurrence to exception through the interfaces can therefore enumerate
 * without null checks. None of the view classes has a setter.
 */
using System;
using System.Collections.Generic;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.Dispatcher.Business.Enumerations;

namespace TELTATRA.Dispatcher.Business.Schedule
{
    /// <summary>
    /// A schedule: the appointments during which its connections are on duty.
    /// </summary>
    public interface ISchedule : IWin911BusinessObject
    {
        IEnumerable<IAppointment> AppointmentCollection { get; }
    }

    /// <summary>
    /// An on-duty time of a schedule, with the way it recurs.
    /// </summary>
    public interface IAppointment
    {
        /// <summary>
        /// Start and End are plain DateTime values with no time-zone or Kind conversion here.
        /// Comparing them with other times therefore relies on both values using the same kind.
        /// </summary>
        DateTime Start { get; }
        DateTime End { get; }
        bool IsAllDayEvent { get; }
        /// <summary>
        /// AppointmentView never returns null through this member, because a missing collection
        /// becomes an empty array.
        /// </summary>
        IEnumerable<IRecurrence> RecurrenceCollection { get; }
    }

    /// <summary>
    /// How an appointment recurs.
    /// </summary>
    public interface IRecurrence
    {
        RecurrenceFrequency Frequency { get; }
        int Interval { get; }
        RecurrenceDays DaysOfWeekMask { get; }
        DayOfWeek FirstDayOfWeek { get; }
        /// <summary>
        /// RecursUntil and MaxOccurrences are nullable, and null means that value was not provided
        /// for the rule.
        /// </summary>
        DateTime? RecursUntil { get; }
        int? MaxOccurrences { get; }
        /// <summary>
        /// DayOfMonth and DayOrdinal are both nullable. Which of them applies is left to the code
        /// that evaluates the recurrence.
        /// </summary>
        int? DayOfMonth { get; }
        int? DayOrdinal { get; }
        int MonthOfYear { get; }
        /// <summary>
        /// Typed as the concrete RecurrenceExceptionView class rather than an interface, so any
        /// implementer must supply items of that class.
        /// </summary>
        IEnumerable<RecurrenceExceptionView> ExceptionCollection { get; }
    }

    /// <summary>
    /// An appointment of a schedule.
    /// </summary>
    [Serializable]
    public class AppointmentView : Win911ReadOnlyBase<AppointmentView>, IAppointment
    {
        /// <summary>
        /// Each PropertyInfo is registered once for its type through a lambda that selects the
        /// property. The managed field name therefore always matches the property name that CSLA
        /// uses for loading and serialization.
        /// </summary>
        public static readonly PropertyInfo<DateTime> StartProperty = RegisterProperty<DateTime>(c => c.Start);
        public static readonly PropertyInfo<DateTime> EndProperty = RegisterProperty<DateTime>(c => c.End);
        public static readonly PropertyInfo<bool> IsAllDayEventProperty = RegisterProperty<bool>(c => c.IsAllDayEvent);
        public static readonly PropertyInfo<RecurrenceViewCollection> RecurrenceCollectionProperty = RegisterProperty<RecurrenceViewCollection>(c => c.RecurrenceCollection);

        public DateTime Start => GetProperty(StartProperty);

        public DateTime End => GetProperty(EndProperty);

        public bool IsAllDayEvent => GetProperty(IsAllDayEventProperty);

        public RecurrenceViewCollection RecurrenceCollection => GetProperty(RecurrenceCollectionProperty);

        /// <summary>
        /// The cast relies on the covariance of IEnumerable&lt;T&gt;, which lets the collection's
        /// RecurrenceView items be seen as IRecurrence. If the collection is null, the cast yields
        /// null and ?? substitutes an empty array.
        /// </summary>
        IEnumerable<IRecurrence> IAppointment.RecurrenceCollection => (IEnumerable<IRecurrence>)RecurrenceCollection ?? new IRecurrence[0];
    }

    /// <summary>
    /// The appointments of a schedule.
    /// </summary>
    [Serializable]
    public class AppointmentViewCollection : Win911ReadOnlyListBase<AppointmentViewCollection, AppointmentView>
    {
    }

    /// <summary>
    /// How an appointment recurs.
    /// </summary>
    [Serializable]
    public class RecurrenceView : Win911ReadOnlyBase<RecurrenceView>, IRecurrence
    {
        public static readonly PropertyInfo<RecurrenceFrequency> FrequencyProperty = RegisterProperty<RecurrenceFrequency>(c => c.Frequency);
        public static readonly PropertyInfo<int> IntervalProperty = RegisterProperty<int>(c => c.Interval);
        public static readonly PropertyInfo<RecurrenceDays> DaysOfWeekMaskProperty = RegisterProperty<RecurrenceDays>(c => c.DaysOfWeekMask);
        public static readonly PropertyInfo<DayOfWeek> FirstDayOfWeekProperty = RegisterProperty<DayOfWeek>(c => c.FirstDayOfWeek);
        public static readonly PropertyInfo<DateTime?> RecursUntilProperty = RegisterProperty<DateTime?>(c => c.RecursUntil);
        public static readonly PropertyInfo<int?> MaxOccurrencesProperty = RegisterProperty<int?>(c => c.MaxOccurrences);
        public static readonly PropertyInfo<int?> DayOfMonthProperty = RegisterProperty<int?>(c => c.DayOfMonth);
        public static readonly PropertyInfo<int?> DayOrdinalProperty = RegisterProperty<int?>(c => c.DayOrdinal);
        public static readonly PropertyInfo<int> MonthOfYearProperty = RegisterProperty<int>(c => c.MonthOfYear);
        public static readonly PropertyInfo<RecurrenceExceptionViewCollection> ExceptionCollectionProperty = RegisterProperty<RecurrenceExceptionViewCollection>(c => c.ExceptionCollection);

        public RecurrenceFrequency Frequency => GetProperty(FrequencyProperty);
        public int Interval => GetProperty(IntervalProperty);
        public RecurrenceDays DaysOfWeekMask => GetProperty(DaysOfWeekMaskProperty);
        public DayOfWeek FirstDayOfWeek => GetProperty(FirstDayOfWeekProperty);
        public DateTime? RecursUntil => GetProperty(RecursUntilProperty);
        public int? MaxOccurrences => GetProperty(MaxOccurrencesProperty);
        public int? DayOfMonth => GetProperty(DayOfMonthProperty);
        public int? DayOrdinal => GetProperty(DayOrdinalProperty);
        public int MonthOfYear => GetProperty(MonthOfYearProperty);
        public RecurrenceExceptionViewCollection ExceptionCollection => GetProperty(ExceptionCollectionProperty);

        /// <summary>
        /// Uses the same null guard as AppointmentView. A null ExceptionCollection reaches
        /// interface callers as an empty array, while the public property above still returns null.
        /// </summary>
        IEnumerable<RecurrenceExceptionView> IRecurrence.ExceptionCollection => (IEnumerable<RecurrenceExceptionView>)ExceptionCollection ?? new RecurrenceExceptionView[0];
    }

    /// <summary>
    /// The recurrences of an appointment.
    /// </summary>
    [Serializable]
    public class RecurrenceViewCollection : Win911ReadOnlyListBase<RecurrenceViewCollection, RecurrenceView>
    {
    }

    /// <summary>
    /// An occurrence of a recurrence that is left out, or replaced by <see cref="AssociatedAppointment"/>.
    /// </summary>
    [Serializable]
    public class RecurrenceExceptionView : Win911ReadOnlyBase<RecurrenceExceptionView>
    {
        public static readonly PropertyInfo<DateTime> ExceptionDateProperty = RegisterProperty<DateTime>(c => c.ExceptionDate);
        public static readonly PropertyInfo<AppointmentView> AssociatedAppointmentProperty = RegisterProperty<AppointmentView>(c => c.AssociatedAppointment);

        public DateTime ExceptionDate => GetProperty(ExceptionDateProperty);

        /// <summary>
        /// Holds a full AppointmentView, so an exception can carry a whole appointment together
        /// with that appointment's own recurrences.
        /// </summary>
        public AppointmentView AssociatedAppointment => GetProperty(AssociatedAppointmentProperty);
    }

    /// <summary>
    /// The exceptions of a recurrence.
    /// </summary>
    [Serializable]
    public class RecurrenceExceptionViewCollection : Win911ReadOnlyListBase<RecurrenceExceptionViewCollection, RecurrenceExceptionView>
    {
    }
}
