using System;

namespace TELTATRA.Dispatcher.Business.ValueObjects
{
    /// <summary>The connection a block notifies or reports to.</summary>
    public class ConnectionAssociation
    {
        public Guid ConnectionId { get; set; }

        public string ConnectionType { get; set; }
    }

    /// <summary>The role whose connections a block notifies or reports to.</summary>
    public class RoleAssociation
    {
        public Guid RoleId { get; set; }
    }

    /// <summary>The report a block pushes.</summary>
    public class ReportAssociation
    {
        public Guid ReportId { get; set; }
    }

    /// <summary>The schedule a decision block asks.</summary>
    public class ScheduleAssociation
    {
        public Guid ScheduleId { get; set; }
    }

    /// <summary>The tactic a sub-tactic block runs.</summary>
    public class SubTacticAssociation
    {
        public Guid SubTacticId { get; set; }
    }

    /// <summary>The label a decision block looks for.</summary>
    public class LabelAssociation
    {
        public Guid LabelId { get; set; }
    }

    /// <summary>An object known by its id.</summary>
    public class ObjectReference
    {
        public ObjectReference(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }
}
