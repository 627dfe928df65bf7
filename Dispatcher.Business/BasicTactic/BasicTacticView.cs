/*
 * Gives read-only views of a basic tactic and of the entries of its callout list, behind the
 * IBasicTactic and ICalloutEntry interfaces that other code reads. Every value is a CSLA managed
 * property, registered once as a static PropertyInfo and read with GetProperty; these views have
 * no setters. BasicTacticView exposes its callout list twice. The concrete collection may be null,
 * while the explicit interface member substitutes an empty array.
 */
using System;
using System.Collections.Generic;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Interfaces;

namespace TELTATRA.Dispatcher.Business.BasicTactic
{
    /// <summary>
    /// A basic tactic: connections called in order, repeated, with delays.
    /// </summary>
    public interface IBasicTactic : IWin911BusinessObject
    {
        string Name { get; }

        TimeSpan InitialDelay { get; }

        int Repeats { get; }

        TimeSpan RepeatDelay { get; }

        IEnumerable<ICalloutEntry> CalloutEntryCollection { get; }
    }

    /// <summary>
    /// A connection a basic tactic calls.
    /// </summary>
    public interface ICalloutEntry
    {
        /// <summary>
        /// These views do not sort entries by Order.
        /// </summary>
        int Order { get; }

        Guid ConnectionId { get; }

        string ConnectionType { get; }

        int Retries { get; }

        TimeSpan DelayBetween { get; }

        TimeSpan DelayAfter { get; }
    }

    /// <summary>
    /// A basic tactic read from the Dispatcher's data file.
    /// </summary>
    [Serializable]
    public class BasicTacticView : Win911ReadOnlyBase<BasicTacticView>, IBasicTactic
    {
        /// <summary>
        /// The lambda names the property that the registration is for; the getter below reads the
        /// value by this static key.
        /// </summary>
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);
        public static readonly PropertyInfo<TimeSpan> InitialDelayProperty = RegisterProperty<TimeSpan>(c => c.InitialDelay);
        public static readonly PropertyInfo<int> RepeatsProperty = RegisterProperty<int>(c => c.Repeats);
        public static readonly PropertyInfo<TimeSpan> RepeatDelayProperty = RegisterProperty<TimeSpan>(c => c.RepeatDelay);
        public static readonly PropertyInfo<CalloutEntryViewCollection> CalloutEntryCollectionProperty = RegisterProperty<CalloutEntryViewCollection>(c => c.CalloutEntryCollection);

        public string Name => GetProperty(NameProperty);

        public TimeSpan InitialDelay => GetProperty(InitialDelayProperty);

        public int Repeats => GetProperty(RepeatsProperty);

        public TimeSpan RepeatDelay => GetProperty(RepeatDelayProperty);

        /// <summary>
        /// Can return null, as the explicit interface member below allows for.
        /// </summary>
        public CalloutEntryViewCollection CalloutEntryCollection => GetProperty(CalloutEntryCollectionProperty);

        /// <summary>
        /// The cast presents the concrete list as a sequence of ICalloutEntry, and a null list
        /// becomes an empty array, so code that reads through IBasicTactic can enumerate without a
        /// null check.
        /// </summary>
        IEnumerable<ICalloutEntry> IBasicTactic.CalloutEntryCollection => (IEnumerable<ICalloutEntry>)CalloutEntryCollection ?? new ICalloutEntry[0];
    }

    /// <summary>
    /// The basic tactics of the Dispatcher.
    /// </summary>
    [Serializable]
    public class BasicTacticViewCollection : Win911ReadOnlyListBase<BasicTacticViewCollection, BasicTacticView>
    {
    }

    /// <summary>
    /// A connection a basic tactic calls.
    /// </summary>
    [Serializable]
    public class CalloutEntryView : Win911ReadOnlyBase<CalloutEntryView>, ICalloutEntry
    {
        /// <summary>
        /// Same pattern as the tactic: one static key per property, read by the getters below.
        /// </summary>
        public static readonly PropertyInfo<int> OrderProperty = RegisterProperty<int>(c => c.Order);
        public static readonly PropertyInfo<Guid> ConnectionIdProperty = RegisterProperty<Guid>(c => c.ConnectionId);
        public static readonly PropertyInfo<string> ConnectionTypeProperty = RegisterProperty<string>(c => c.ConnectionType);
        public static readonly PropertyInfo<int> RetriesProperty = RegisterProperty<int>(c => c.Retries);
        public static readonly PropertyInfo<TimeSpan> DelayBetweenProperty = RegisterProperty<TimeSpan>(c => c.DelayBetween);
        public static readonly PropertyInfo<TimeSpan> DelayAfterProperty = RegisterProperty<TimeSpan>(c => c.DelayAfter);

        public int Order => GetProperty(OrderProperty);

        /// <summary>
        /// Together with ConnectionType this identifies a connection;
        /// GeneralConnectionView.FetchByIdAndType takes exactly this pair.
        /// </summary>
        public Guid ConnectionId => GetProperty(ConnectionIdProperty);

        public string ConnectionType => GetProperty(ConnectionTypeProperty);

        public int Retries => GetProperty(RetriesProperty);

        public TimeSpan DelayBetween => GetProperty(DelayBetweenProperty);

        public TimeSpan DelayAfter => GetProperty(DelayAfterProperty);
    }

    /// <summary>
    /// The callout list of a basic tactic.
    /// </summary>
    [Serializable]
    public class CalloutEntryViewCollection : Win911ReadOnlyListBase<CalloutEntryViewCollection, CalloutEntryView>
    {
    }
}
