using System;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.Dispatcher.Business.Enumerations;
using TELTATRA.Dispatcher.Business.Interfaces;
using TELTATRA.Dispatcher.Business.ValueObjects;

namespace TELTATRA.Dispatcher.Business.Tactic.Blocks
{
    /// <summary>The data of a Start block.</summary>
    public interface IStartBlock : IWin911BusinessObject, ITacticBlock
    {
        string OutPort { get; }
    }

    /// <summary>The data of an End block.</summary>
    public interface IEndBlock : IWin911BusinessObject, ITacticBlock
    {
    }

    /// <summary>The data of a Comment block.</summary>
    public interface ICommentBlock : IWin911BusinessObject, ITacticBlock
    {
    }

    /// <summary>The data of a Notification block.</summary>
    public interface INotificationBlock : IWin911BusinessObject, ITacticBlock
    {
        string OutPort { get; }

        bool IgnoreSchedules { get; }

        bool IsSynchronous { get; }

        int Retries { get; }

        TimeSpan Timeout { get; }

        TimeSpan DelayBetween { get; }

        ConnectionAssociation AssociatedConnection { get; }
    }

    /// <summary>The data of a NotifyAll block.</summary>
    public interface INotifyAllBlock : IWin911BusinessObject, ITacticBlock
    {
        string OutPort { get; }

        bool IgnoreSchedules { get; }

        bool IsSynchronous { get; }

        int Retries { get; }

        TimeSpan Timeout { get; }

        TimeSpan DelayBetween { get; }

        TimeSpan DelayAfter { get; }

        RoleAssociation AssociatedRole { get; }
    }

    /// <summary>The data of a Report block.</summary>
    public interface IReportBlock : IWin911BusinessObject, ITacticBlock
    {
        string OutPort { get; }

        bool IgnoreSchedules { get; }

        bool IsSynchronous { get; }

        int Retries { get; set; }

        int Timeout { get; }

        TimeSpan DelayBetween { get; }

        ConnectionAssociation AssociatedConnection { get; }

        ReportAssociation AssociatedReport { get; }
    }

    /// <summary>The data of a ReportAll block.</summary>
    public interface IReportAllBlock : IWin911BusinessObject, ITacticBlock
    {
        string OutPort { get; }

        bool IgnoreSchedules { get; }

        bool IsSynchronous { get; }

        int Retries { get; }

        int Timeout { get; }

        TimeSpan DelayBetween { get; }

        TimeSpan DelayAfter { get; }

        ReportAssociation AssociatedReport { get; }

        RoleAssociation AssociatedRole { get; }
    }

    /// <summary>The data of an Ack block.</summary>
    public interface IAckBlock : IWin911BusinessObject, ITacticBlock
    {
        string OutPort { get; }

        string Comment { get; }
    }

    /// <summary>The data of a Delay block.</summary>
    public interface IDelayBlock : IWin911BusinessObject, ITacticBlock
    {
        string OutPort { get; }

        TimeSpan Duration { get; }
    }

    /// <summary>The data of a SubTactic block.</summary>
    public interface ISubTacticBlock : IWin911BusinessObject, ITacticBlock
    {
        string OutPort { get; }

        SubTacticAssociation AssociatedTactic { get; }
    }

    /// <summary>The data of a Loop block.</summary>
    public interface ILoopBlock : IWin911BusinessObject, ITacticBlock
    {
        string TrueOutPort { get; }

        string FalseOutPort { get; }

        int LoopCount { get; }
    }

    /// <summary>The data of an AckDecision block.</summary>
    public interface IAckDecisionBlock : IWin911BusinessObject, ITacticBlock
    {
        string TrueOutPort { get; }

        string FalseOutPort { get; }
    }

    /// <summary>The data of an ActiveDecision block.</summary>
    public interface IActiveDecisionBlock : IWin911BusinessObject, ITacticBlock
    {
        string TrueOutPort { get; }

        string FalseOutPort { get; }
    }

    /// <summary>The data of a LabelDecision block.</summary>
    public interface ILabelDecisionBlock : IWin911BusinessObject, ITacticBlock
    {
        string TrueOutPort { get; }

        string FalseOutPort { get; }

        LabelAssociation AssociatedLabel { get; }
    }

    /// <summary>The data of a SeverityDecision block.</summary>
    public interface ISeverityDecisionBlock : IWin911BusinessObject, ITacticBlock
    {
        string TrueOutPort { get; }

        string FalseOutPort { get; }

        int Threshold { get; }
    }

    /// <summary>The data of a ScheduleDecision block.</summary>
    public interface IScheduleDecisionBlock : IWin911BusinessObject, ITacticBlock
    {
        string TrueOutPort { get; }

        string FalseOutPort { get; }

        ScheduleAssociation AssociatedSchedule { get; }
    }

    /// <summary>The data of a TimespanDecision block.</summary>
    public interface ITimespanDecisionBlock : IWin911BusinessObject, ITacticBlock
    {
        string TrueOutPort { get; }

        string FalseOutPort { get; }

        TimespanOrigin Origin { get; }

        TimeSpan ElapsedTime { get; }
    }
}
