// Stand-in for CSLA .NET (not served by the NuGet registry here): the business-rule engine and the common rules TELTATRA's code calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Csla.Rules
{
    /// <summary>
    /// A rule that can be added to <see cref="BusinessRules"/>.
    /// </summary>
    public interface IBusinessRuleBase
    {
        IPropertyInfo PrimaryProperty { get; }
    }

    /// <summary>
    /// What a rule sees and reports while it runs.
    /// </summary>
    public interface IRuleContext
    {
        Dictionary<IPropertyInfo, object> InputPropertyValues { get; }

        void AddErrorResult(IPropertyInfo property, string description);
    }

    /// <summary>
    /// A rule that is broken now.
    /// </summary>
    public class BrokenRule
    {
        internal BrokenRule(BusinessRule rule, string property, string description)
        {
            Rule = rule;
            Property = property;
            Description = description;
        }

        internal BusinessRule Rule { get; }

        public string Property { get; }

        public string Description { get; }

        public override string ToString() => Description;
    }

    /// <summary>
    /// Base of every rule: a primary property and the input properties whose values it reads.
    /// </summary>
    public abstract class BusinessRule : IBusinessRuleBase
    {
        protected BusinessRule(IPropertyInfo primaryProperty)
        {
            PrimaryProperty = primaryProperty;
            InputProperties = new List<IPropertyInfo> { primaryProperty };
        }

        public IPropertyInfo PrimaryProperty { get; }

        public List<IPropertyInfo> InputProperties { get; protected set; }

        protected virtual void Execute(IRuleContext context)
        {
        }

        internal void Run(IRuleContext context) => Execute(context);
    }

    /// <summary>
    /// The rules of one object, run on each change of a property they read and on <see cref="CheckRules"/>.
    /// </summary>
    public class BusinessRules
    {
        private readonly Func<IPropertyInfo, object> _readProperty;
        private readonly List<BusinessRule> _rules = new List<BusinessRule>();
        private readonly List<BrokenRule> _brokenRules = new List<BrokenRule>();

        internal BusinessRules(Func<IPropertyInfo, object> readProperty)
        {
            _readProperty = readProperty;
        }

        internal IReadOnlyList<BrokenRule> BrokenRules => _brokenRules;

        internal bool IsValid => _brokenRules.Count == 0;

        public void AddRule(IBusinessRuleBase rule) => _rules.Add((BusinessRule)rule);

        /// <summary>
        /// Runs every rule; returns the names of the properties that have broken rules.
        /// </summary>
        public List<string> CheckRules()
        {
            Run(_rules);
            return _brokenRules.Select(b => b.Property).Distinct().ToList();
        }

        internal void CheckRules(IPropertyInfo property) =>
            Run(_rules.Where(r => r.PrimaryProperty == property || r.InputProperties.Contains(property)).ToList());

        private void Run(List<BusinessRule> rules)
        {
            _brokenRules.RemoveAll(b => rules.Contains(b.Rule));
            foreach (var rule in rules)
            {
                var context = new RuleContext(rule, _brokenRules);
                foreach (var input in rule.InputProperties.Where(p => p != null).Distinct())
                {
                    context.InputPropertyValues[input] = _readProperty(input);
                }
                rule.Run(context);
            }
        }

        private class RuleContext : IRuleContext
        {
            private readonly BusinessRule _rule;
            private readonly List<BrokenRule> _brokenRules;

            public RuleContext(BusinessRule rule, List<BrokenRule> brokenRules)
            {
                _rule = rule;
                _brokenRules = brokenRules;
            }

            public Dictionary<IPropertyInfo, object> InputPropertyValues { get; } = new Dictionary<IPropertyInfo, object>();

            public void AddErrorResult(IPropertyInfo property, string description) =>
                _brokenRules.Add(new BrokenRule(_rule, property.Name, description));
        }
    }
}

namespace Csla.Rules.CommonRules
{
    /// <summary>
    /// Base of rules with a message text.
    /// </summary>
    public abstract class CommonBusinessRule : BusinessRule
    {
        protected CommonBusinessRule(IPropertyInfo primaryProperty)
            : base(primaryProperty)
        {
        }

        public string MessageText { get; set; }

        protected object Value(IRuleContext context) => context.InputPropertyValues[PrimaryProperty];

        protected void AddError(IRuleContext context, params object[] args) =>
            context.AddErrorResult(PrimaryProperty, string.Format(MessageText, new object[] { PrimaryProperty.FriendlyName }.Concat(args).ToArray()));
    }

    /// <summary>
    /// Broken when the value is null or blank.
    /// </summary>
    public class Required : CommonBusinessRule
    {
        public Required(IPropertyInfo primaryProperty, string message)
            : base(primaryProperty)
        {
            MessageText = message;
        }

        protected override void Execute(IRuleContext context)
        {
            var value = Value(context);
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
                AddError(context);
        }
    }

    /// <summary>
    /// Broken when the text is longer than the maximum.
    /// </summary>
    public class MaxLength : CommonBusinessRule
    {
        public MaxLength(IPropertyInfo primaryProperty, int max, string message)
            : base(primaryProperty)
        {
            Max = max;
            MessageText = message;
        }

        public int Max { get; }

        protected override void Execute(IRuleContext context)
        {
            var value = Value(context);
            if (value != null && value.ToString().Length > Max)
                AddError(context, Max);
        }
    }

    /// <summary>
    /// Broken when the text is shorter than the minimum; null passes.
    /// </summary>
    public class MinLength : CommonBusinessRule
    {
        public MinLength(IPropertyInfo primaryProperty, int min, string message)
            : base(primaryProperty)
        {
            Min = min;
            MessageText = message;
        }

        public int Min { get; }

        protected override void Execute(IRuleContext context)
        {
            var value = Value(context);
            if (value != null && value.ToString().Length < Min)
                AddError(context, Min);
        }
    }

    /// <summary>
    /// Broken when the value is above the maximum.
    /// </summary>
    public class MaxValue<T> : CommonBusinessRule where T : IComparable
    {
        public MaxValue(IPropertyInfo primaryProperty, T max)
            : base(primaryProperty)
        {
            Max = max;
            MessageText = "{0} can not exceed {1}.";
        }

        public T Max { get; }

        protected override void Execute(IRuleContext context)
        {
            if (Value(context) is T value && value.CompareTo(Max) >= 1)
                AddError(context, Max);
        }
    }

    /// <summary>
    /// Broken when the value is below the minimum.
    /// </summary>
    public class MinValue<T> : CommonBusinessRule where T : IComparable
    {
        public MinValue(IPropertyInfo primaryProperty, T min)
            : base(primaryProperty)
        {
            Min = min;
            MessageText = "{0} can not be less than {1}.";
        }

        public T Min { get; }

        protected override void Execute(IRuleContext context)
        {
            if (Value(context) is T value && value.CompareTo(Min) <= -1)
                AddError(context, Min);
        }
    }
}
