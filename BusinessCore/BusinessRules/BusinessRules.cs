/*
 * Two CSLA rules that read a second property of the object through InputProperties, which the rule
 * engine hands over in InputPropertyValues. ConditionallyRequired compares that property with a
 * fixed value to decide whether the primary value may be blank. RootUniqueString compares the
 * primary text with the same property of every stored item of a read-only list, loaded afresh and
 * synchronously on each run.
 */
using System;
using System.Linq;
using Csla.Rules;
using Csla.Rules.CommonRules;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Resources;

namespace TELTATRA.BusinessCore.BusinessRules
{
    /// <summary>
    /// The primary property is required while the condition property holds the condition value (or, negated, while it does not).
    /// </summary>
    public class ConditionallyRequired : CommonBusinessRule
    {
        public ConditionallyRequired(IPropertyInfo primaryProperty, IPropertyInfo conditionProperty, object conditionValue, string message, bool negateCondition)
            : base(primaryProperty)
        {
            ConditionProperty = conditionProperty;
            ConditionValue = conditionValue;
            NegateCondition = negateCondition;
            MessageText = message;
            // Without this the condition value would be missing from InputPropertyValues when
            // Execute reads it.
            InputProperties.Add(conditionProperty);
        }

        public IPropertyInfo ConditionProperty { get; }

        public object ConditionValue { get; }

        public bool NegateCondition { get; }

        protected override void Execute(IRuleContext context)
        {
            var value = Value(context);
            // With ConditionValue "SMS" and no negation, a condition property of "SMS" makes
            // Equals true, which differs from false, so a null, empty or all-whitespace value
            // breaks the rule; negated, the value is required whenever the property is not "SMS".
            // Boxed values of different types, such as 1 and 1L, are not equal.
            if (Equals(context.InputPropertyValues[ConditionProperty], ConditionValue) != NegateCondition
                && (value == null || string.IsNullOrWhiteSpace(value.ToString())))
                AddError(context);
        }
    }

    /// <summary>
    /// The primary property's text is unique among the items of <typeparamref name="TList"/>, the object itself (by id) aside.
    /// A breach of an Error severity breaks the rule; of a lower one, it is logged.
    /// </summary>
    public class RootUniqueString<TList, TItem> : CommonBusinessRule
        where TList : Win911ReadOnlyListBase<TList, TItem>
        where TItem : Win911ReadOnlyBase<TItem>
    {
        public RootUniqueString(IPropertyInfo primaryProperty, IPropertyInfo idProperty, string friendlyName, LogType severity, bool caseSensitive)
            : base(primaryProperty)
        {
            IdProperty = idProperty;
            FriendlyName = friendlyName;
            Severity = severity;
            CaseSensitive = caseSensitive;
            MessageText = StringResources.Error_ValueMustBeUnique;
            InputProperties.Add(idProperty);
        }

        public IPropertyInfo IdProperty { get; }

        public string FriendlyName { get; }

        public LogType Severity { get; }

        public bool CaseSensitive { get; }

        protected override void Execute(IRuleContext context)
        {
            var text = Value(context) as string;
            // Blank text, or a value that is not a string, is never checked.
            if (string.IsNullOrEmpty(text))
                return;
            var id = (Guid)context.InputPropertyValues[IdProperty];
            // When TItem has no property of this name, member is null, no item's text matches, and
            // the rule passes.
            var member = typeof(TItem).GetProperty(PrimaryProperty.Name);
            // When no list comes back, items is null and the rule passes.
            var items = Win911ReadOnlyListBase<TList, TItem>.FetchAllAsync().RunSync().ValidResult;
            // The object's own id is passed over so it does not clash with its stored self; with
            // CaseSensitive false, "Main" clashes with a stored "main".
            if (items == null || !items.Any(i => i.Id != id && string.Equals(member?.GetValue(i) as string, text,
                    CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)))
                return;
            var message = string.Format(MessageText, FriendlyName, text);
            // Only Error breaks the rule; any other severity logs the message and leaves the
            // object valid.
            if (Severity == LogType.Error)
                context.AddErrorResult(PrimaryProperty, message);
            else
                Logger.Log(Severity, message);
        }
    }
}
