/*
 * Defines the read interfaces of a notification policy and its rows, and the CSLA objects behind
 * them: a read-only policy view, editable child rows, and each row's tactic association. Every
 * value is a managed property registered once under a static key and read with GetProperty; the
 * child types also write through SetProperty. Consumers reach the rows through
 * IStrategy.PolicyCollection, which never yields null, and each row's tactic through
 * AssociatedTactic, which returns the row's StrategyPolicyToTacticEdit itself.
 */
using System;
using System.Collections.Generic;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.Dispatcher.Business.AssociationObjects;
using TELTATRA.Dispatcher.Business.Enumerations;

namespace TELTATRA.Dispatcher.Business.NotificationPolicy
{
    /// <summary>
    /// A notification policy (strategy): the rows that act on an alarm's events, and the filters of its notifications.
    /// </summary>
    public interface IStrategy : IWin911BusinessObject
    {
        string Name { get; }
        string Description { get; }
        bool IsSimplified { get; }
        bool NotifyVoiceForAckedEvents { get; }
        bool NotifyVoiceForInactiveEvents { get; }
        bool AutoAckOnInactivation { get; }
        StateChangeBehaviorType StateChangeBehavior { get; }
        /// <summary>
        /// The policy-level tactic is a separate value from each row's AssociatedTactic; nothing in
        /// this file ties the two together.
        /// </summary>
        Guid TacticId { get; }
        bool ActiveAck { get; }
        bool ActiveUnack { get; }
        bool InactiveAck { get; }
        bool InactiveUnack { get; }
        bool NotifySuppressedEvents { get; }
        IEnumerable<IStrategyPolicy> PolicyCollection { get; }
    }

    /// <summary>
    /// A row of a notification policy: on a condition (after a time, for timer rows), an action, with a tactic.
    /// </summary>
    public interface IStrategyPolicy
    {
        StrategyPolicyCondition Condition { get; }
        TimeSpan SubCondition { get; }
        StrategyPolicyAction Action { get; }
        IStrategyPolicy_To_Tactic AssociatedTactic { get; }
    }

    /// <summary>
    /// The tactic of a policy row.
    /// </summary>
    public interface IStrategyPolicy_To_Tactic
    {
        Guid TacticId { get; }
    }

    /// <summary>
    /// A notification policy read from the Dispatcher's data file.
    /// </summary>
    [Serializable]
    public class NotificationPolicyView : Win911ReadOnlyBase<NotificationPolicyView>, IStrategy
    {
        /// <summary>
        /// The view only reads: each getter below looks up its value by one of these static keys.
        /// </summary>
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);
        public static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        public static readonly PropertyInfo<bool> IsSimplifiedProperty = RegisterProperty<bool>(c => c.IsSimplified);
        public static readonly PropertyInfo<bool> NotifyVoiceForAckedEventsProperty = RegisterProperty<bool>(c => c.NotifyVoiceForAckedEvents);
        public static readonly PropertyInfo<bool> NotifyVoiceForInactiveEventsProperty = RegisterProperty<bool>(c => c.NotifyVoiceForInactiveEvents);
        public static readonly PropertyInfo<bool> AutoAckOnInactivationProperty = RegisterProperty<bool>(c => c.AutoAckOnInactivation);
        public static readonly PropertyInfo<StateChangeBehaviorType> StateChangeBehaviorProperty = RegisterProperty<StateChangeBehaviorType>(c => c.StateChangeBehavior);
        public static readonly PropertyInfo<Guid> TacticIdProperty = RegisterProperty<Guid>(c => c.TacticId);
        public static readonly PropertyInfo<bool> ActiveAckProperty = RegisterProperty<bool>(c => c.ActiveAck);
        public static readonly PropertyInfo<bool> ActiveUnackProperty = RegisterProperty<bool>(c => c.ActiveUnack);
        public static readonly PropertyInfo<bool> InactiveAckProperty = RegisterProperty<bool>(c => c.InactiveAck);
        public static readonly PropertyInfo<bool> InactiveUnackProperty = RegisterProperty<bool>(c => c.InactiveUnack);
        public static readonly PropertyInfo<bool> NotifySuppressedEventsProperty = RegisterProperty<bool>(c => c.NotifySuppressedEvents);
        /// <summary>
        /// Although the view is read-only, its rows form an editable business list of
        /// StrategyPolicyEdit children.
        /// </summary>
        public static readonly PropertyInfo<StrategyPolicyEditCollection> PolicyCollectionProperty = RegisterProperty<StrategyPolicyEditCollection>(c => c.PolicyCollection);

        public string Name => GetProperty(NameProperty);
        public string Description => GetProperty(DescriptionProperty);
        public bool IsSimplified => GetProperty(IsSimplifiedProperty);
        public bool NotifyVoiceForAckedEvents => GetProperty(NotifyVoiceForAckedEventsProperty);
        public bool NotifyVoiceForInactiveEvents => GetProperty(NotifyVoiceForInactiveEventsProperty);
        public bool AutoAckOnInactivation => GetProperty(AutoAckOnInactivationProperty);
        public StateChangeBehaviorType StateChangeBehavior => GetProperty(StateChangeBehaviorProperty);
        public Guid TacticId => GetProperty(TacticIdProperty);
        public bool ActiveAck => GetProperty(ActiveAckProperty);
        public bool ActiveUnack => GetProperty(ActiveUnackProperty);
        public bool InactiveAck => GetProperty(InactiveAckProperty);
        public bool InactiveUnack => GetProperty(InactiveUnackProperty);
        public bool NotifySuppressedEvents => GetProperty(NotifySuppressedEventsProperty);
        /// <summary>
        /// Can be null when no rows were stored; the explicit IStrategy member below covers that
        /// case.
        /// </summary>
        public StrategyPolicyEditCollection PolicyCollection => GetProperty(PolicyCollectionProperty);

        /// <summary>
        /// The cast presents the rows as IStrategyPolicy, which each StrategyPolicyEdit implements.
        /// A null list becomes an empty array, so a policy without rows offers nothing to act on
        /// instead of failing.
        /// </summary>
        IEnumerable<IStrategyPolicy> IStrategy.PolicyCollection => (IEnumerable<IStrategyPolicy>)PolicyCollection ?? new IStrategyPolicy[0];
    }

    /// <summary>
    /// The notification policies of the Dispatcher.
    /// </summary>
    [Serializable]
    public class NotificationPolicyViewCollection : Win911ReadOnlyListBase<NotificationPolicyViewCollection, NotificationPolicyView>
    {
    }

    /// <summary>
    /// A row of a notification policy. The runtime builds the rows of simplified policies itself.
    /// </summary>
    [Serializable]
    public class StrategyPolicyEdit : Win911ChildBase<StrategyPolicyEdit>, IStrategyPolicy
    {
        /// <summary>
        /// Rows are CSLA child objects, so their setters go through SetProperty, which records the
        /// change on the row instead of only storing the value.
        /// </summary>
        public static readonly PropertyInfo<StrategyPolicyCondition> ConditionProperty = RegisterProperty<StrategyPolicyCondition>(c => c.Condition);
        public static readonly PropertyInfo<TimeSpan> SubConditionProperty = RegisterProperty<TimeSpan>(c => c.SubCondition);
        public static readonly PropertyInfo<StrategyPolicyAction> ActionProperty = RegisterProperty<StrategyPolicyAction>(c => c.Action);
        public static readonly PropertyInfo<StrategyPolicyToTacticEdit> TacticAssociationProperty = RegisterProperty<StrategyPolicyToTacticEdit>(c => c.TacticAssociation);

        public StrategyPolicyCondition Condition
        {
            get => GetProperty(ConditionProperty);
            set => SetProperty(ConditionProperty, value);
        }

        /// <summary>
        /// Holds the time as a TimeSpan, TimeSpan.Zero when never set; nothing here checks it
        /// against Condition.
        /// </summary>
        public TimeSpan SubCondition
        {
            get => GetProperty(SubConditionProperty);
            set => SetProperty(SubConditionProperty, value);
        }

        public StrategyPolicyAction Action
        {
            get => GetProperty(ActionProperty);
            set => SetProperty(ActionProperty, value);
        }

        /// <summary>
        /// This can be null, and AssociatedTactic returns it unchanged, so readers of
        /// IStrategyPolicy must check it before reading TacticId; unlike the collections, no empty
        /// default is substituted.
        /// </summary>
        public StrategyPolicyToTacticEdit TacticAssociation
        {
            get => GetProperty(TacticAssociationProperty);
            set => SetProperty(TacticAssociationProperty, value);
        }

        /// <summary>
        /// The tactic of the row: its <see cref="TacticAssociation"/>.
        /// </summary>
        public IStrategyPolicy_To_Tactic AssociatedTactic => TacticAssociation;
    }

    /// <summary>
    /// The rows of a notification policy.
    /// </summary>
    [Serializable]
    public class StrategyPolicyEditCollection : Win911BusinessListBase<StrategyPolicyEditCollection, StrategyPolicyEdit>
    {
    }
}

namespace TELTATRA.Dispatcher.Business.AssociationObjects
{
    /// <summary>
    /// The tactic of a notification policy row.
    /// </summary>
    [Serializable]
    public class StrategyPolicyToTacticEdit : Win911ChildBase<StrategyPolicyToTacticEdit>, NotificationPolicy.IStrategyPolicy_To_Tactic
    {
        /// <summary>
        /// Only TacticId reaches IStrategyPolicy_To_Tactic. TacticName and StrategyPolicyId are
        /// stored beside it, and nothing here keeps TacticName in step with the tactic's own name.
        /// </summary>
        public static readonly PropertyInfo<Guid> TacticIdProperty = RegisterProperty<Guid>(c => c.TacticId);
        public static readonly PropertyInfo<string> TacticNameProperty = RegisterProperty<string>(c => c.TacticName);
        public static readonly PropertyInfo<Guid> StrategyPolicyIdProperty = RegisterProperty<Guid>(c => c.StrategyPolicyId);

        public Guid TacticId
        {
            get => GetProperty(TacticIdProperty);
            set => SetProperty(TacticIdProperty, value);
        }

        public string TacticName
        {
            get => GetProperty(TacticNameProperty);
            set => SetProperty(TacticNameProperty, value);
        }

        public Guid StrategyPolicyId
        {
            get => GetProperty(StrategyPolicyIdProperty);
            set => SetProperty(StrategyPolicyIdProperty, value);
        }
    }
}

namespace TELTATRA.Dispatcher.Business.Agent
{
    // Holds the namespace that the runtime's NotificationPolicyInfo imports; nothing in it is called.
    internal static class NamespaceHolder
    {
    }
}
