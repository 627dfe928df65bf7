using System;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.Dispatcher.Business.Interfaces;

namespace TELTATRA.Dispatcher.Business.Tactic.Blocks
{
    /// <summary>
    /// A block of a tactic, read from the Dispatcher's data file; its category is its class name without "BlockEdit".
    /// </summary>
    [Serializable]
    public abstract class BlockEditBase<T> : Win911ReadOnlyBase<T>, ITacticBlock
        where T : BlockEditBase<T>
    {
        public static readonly PropertyInfo<Guid> TacticIdProperty = RegisterProperty<Guid>(nameof(TacticId));

        /// <summary>
        /// The tactic the block belongs to.
        /// </summary>
        public Guid TacticId => GetProperty(TacticIdProperty);

        public string Category => typeof(T).Name.Substring(0, typeof(T).Name.Length - "BlockEdit".Length);
    }

    /// <summary>
    /// A block with one way out.
    /// </summary>
    [Serializable]
    public abstract class OutPortBlockEditBase<T> : BlockEditBase<T>
        where T : OutPortBlockEditBase<T>
    {
        public static readonly PropertyInfo<string> OutPortProperty = RegisterProperty<string>(nameof(OutPort));

        public string OutPort => GetProperty(OutPortProperty);
    }

    /// <summary>
    /// A block with a true and a false way out.
    /// </summary>
    [Serializable]
    public abstract class DecisionBlockEditBase<T> : BlockEditBase<T>
        where T : DecisionBlockEditBase<T>
    {
        public static readonly PropertyInfo<string> TrueOutPortProperty = RegisterProperty<string>(nameof(TrueOutPort));

        public static readonly PropertyInfo<string> FalseOutPortProperty = RegisterProperty<string>(nameof(FalseOutPort));

        public string TrueOutPort => GetProperty(TrueOutPortProperty);

        public string FalseOutPort => GetProperty(FalseOutPortProperty);
    }
}
