using System;

namespace TELTATRA.Dispatcher.Business.Enumerations
{
    /// <summary>
    /// When a row of a notification policy applies. Where the runtime reads one condition under two names, both names hold its value.
    /// </summary>
    public enum StrategyPolicyCondition
    {
        /// <summary>
        /// Members without a value are numbered by position. Inserting one shifts every later value
        /// and every alias bound to them.
        /// </summary>
        NotSet,
        Unspecified,
        New,
        AnyStateChange,
        Active,
        Inactive,
        Acked,
        UnAcknowledge,
        Terminal,
        Suppressed,
        Unsuppressed,
        ConditionChanged,
        QualityChanged,
        ElapsedTime,
        Recurrence,
        /// <summary>
        /// Aliases share a value and compare equal, e.g. Always == New. ToString of such a value
        /// may give either name.
        /// </summary>
        StrategyActivationTimeExceeded = ElapsedTime,
        AutomaticRenotificationOccurs = Recurrence,
        Reactivated = Active,
        Unacknowledged = UnAcknowledge,
        Acknowledged = Acked,
        AlarmInactiveAndAcknowledged = Terminal,
        Always = New,
        TimerReset = AnyStateChange,
        OnInactive = Inactive,
        TimerExpired = ElapsedTime
    }

    /// <summary>
    /// What a row of a notification policy does, in the order the actions of one event are run (the strategy's stop comes last).
    /// Where the runtime reads one action under two names, both names hold its value. The runtime runs none of the actions after
    /// StopTacticActionAndExit.
    /// </summary>
    public enum StrategyPolicyAction
    {
        /// <summary>
        /// Declaration order is the run order, so sorting by value runs actions in order.
        /// StopTacticActionAndExit, at 10, comes last.
        /// </summary>
        StopAllTactics,
        StopTactic,
        RestartTactic,
        StartTactic,
        ReNotify,
        Acknowledge,
        Delay,
        EscalationTactic,
        HighPriorityEscalationTactic,
        ExecuteTactic,
        StopTacticActionAndExit,
        Stop = StopTacticActionAndExit,
        Stopped = StopTacticActionAndExit,
        StopStrategy = StopTacticActionAndExit,
        Notify = ReNotify,
        Ack = Acknowledge,
        NotifyContacts = StartTactic,
        RestartCountdown = RestartTactic,
        RenotifyContacts = ReNotify
    }

    /// <summary>
    /// What a simplified policy does when the alarm's state changes.
    /// </summary>
    public enum StateChangeBehaviorType
    {
        None,
        Restart,
        Renotify
    }

    /// <summary>
    /// How often an appointment recurs.
    /// </summary>
    public enum RecurrenceFrequency
    {
        Daily,
        Weekly,
        Monthly,
        Yearly
    }

    /// <summary>
    /// Days of the week, as a mask: bit n is <see cref="DayOfWeek"/> n.
    /// </summary>
    [Flags]
    public enum RecurrenceDays
    {
        None = 0,
        /// <summary>
        /// Each flag is 1 &lt;&lt; (int)DayOfWeek. For example, Wednesday (3) is 8, so a DayOfWeek
        /// converts by shifting.
        /// </summary>
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64,
        /// <summary>
        /// 2+4+8+16+32 = 62.
        /// </summary>
        WeekDays = Monday | Tuesday | Wednesday | Thursday | Friday,
        WeekendDays = Sunday | Saturday,
        /// <summary>
        /// 62 | 65 = 127, all seven bits.
        /// </summary>
        AllDays = WeekDays | WeekendDays
    }

    /// <summary>
    /// The time a timespan decision measures from.
    /// </summary>
    public enum TimespanOrigin
    {
        EventActiveTime,
        EventStateChangeTime,
        TacticStartTime,
        CurrentTime
    }
}
