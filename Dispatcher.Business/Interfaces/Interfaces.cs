using System;
using TELTATRA.BusinessCore.Interfaces;

namespace TELTATRA.Dispatcher.Business.Interfaces
{
    /// <summary>
    /// A block of a tactic; <see cref="Category"/> names its kind (Start, Notification, …).
    /// </summary>
    public interface ITacticBlock : IWin911BusinessObject
    {
        string Category { get; }
    }

    /// <summary>
    /// A block as a tactic holds it.
    /// </summary>
    public interface IGeneralBlockEdit
    {
        Guid BlockId { get; }

        string BlockCategory { get; }

        ITacticBlock Block { get; }
    }

    /// <summary>
    /// A link from a block's port to the next block.
    /// </summary>
    public interface IBlockToBlockEdit
    {
        Guid FromId { get; }

        string FromCategory { get; }

        string FromPort { get; }

        Guid ToId { get; }

        string ToCategory { get; }
    }
}
