using System;

namespace TELTATRA.BusinessCore.Interfaces
{
    /// <summary>
    /// A business object with an id.
    /// </summary>
    public interface IWin911BusinessObject
    {
        Guid Id { get; }

        bool IsValid { get; }

        /// <summary>
        /// True while the object has no id, e.g. when a fetch found nothing.
        /// </summary>
        bool IsEmpty { get; }
    }

    /// <summary>A role that connections play.</summary>
    public interface IRole : IWin911BusinessObject
    {
    }

    /// <summary>A label that alarms and connections carry.</summary>
    public interface ILabel : IWin911BusinessObject
    {
    }

    /// <summary>A report that the Reporting module makes.</summary>
    public interface IReport : IWin911BusinessObject
    {
    }

    /// <summary>A connection that a notifier reaches.</summary>
    public interface IConnection : IWin911BusinessObject
    {
    }
}
