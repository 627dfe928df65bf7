using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Csla.Rules;

namespace TELTATRA.BusinessCore.SearchCriteria
{
    /// <summary>
    /// A condition on one property: its value is one of <see cref="Value"/>.
    /// </summary>
    public class SearchCriterion
    {
        public SearchCriterion(IPropertyInfo property, object value, string op = "=")
        {
            PropertyInfo = property;
            Value = value is IEnumerable values && !(value is string) ? values.Cast<object>().ToList() : new List<object> { value };
            Operator = op;
        }

        public IPropertyInfo PropertyInfo { get; }

        public IEnumerable<object> Value { get; }

        public string Operator { get; }

        /// <summary>
        /// Whether the member of <paramref name="item"/> named like the property meets the condition.
        /// </summary>
        public bool Matches(object item)
        {
            var member = item.GetType().GetProperty(PropertyInfo.Name);
            var actual = member?.GetValue(item);
            return Value.Any(v => Equals(actual, v) || (actual != null && v != null && string.Equals(actual.ToString(), v.ToString(), StringComparison.OrdinalIgnoreCase)));
        }
    }

    /// <summary>
    /// Conditions that an object of <typeparamref name="T"/> must all meet.
    /// </summary>
    public class SearchCriteria<T>
    {
        public SearchCriteria(IEnumerable<SearchCriterion> criteria)
        {
            Criteria = criteria.ToList();
        }

        public SearchCriteria(params SearchCriterion[] criteria)
            : this((IEnumerable<SearchCriterion>)criteria)
        {
        }

        public IEnumerable<SearchCriterion> Criteria { get; }

        public bool Matches(object item) => Criteria.All(c => c.Matches(item));
    }

    /// <summary>
    /// The two parents of an association; <see cref="Guid.Empty"/> stands for any.
    /// </summary>
    public class MultipleParentCriteria
    {
        public MultipleParentCriteria(Guid parent1, Guid parent2)
        {
            Parent1 = parent1;
            Parent2 = parent2;
        }

        public Guid Parent1 { get; }

        public Guid Parent2 { get; }
    }

    /// <summary>
    /// One page of a list; <see cref="Page"/> counts from 1.
    /// </summary>
    public class PagedCriteria
    {
        public PagedCriteria(int page, int pageSize)
        {
            Page = page;
            PageSize = pageSize;
        }

        public int Page { get; }

        public int PageSize { get; }
    }
}
