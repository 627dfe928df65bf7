// Stand-in for CSLA .NET (not served by the NuGet registry here): the managed-property base of business, read-only and command objects.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Csla.Rules;

namespace Csla.Core
{
    /// <summary>
    /// Status of an editable object or list.
    /// </summary>
    public interface ITrackStatus
    {
        bool IsDirty { get; }
        bool IsValid { get; }
    }

    /// <summary>
    /// What the local data portal does to the objects it creates.
    /// </summary>
    internal interface IDataPortalTarget
    {
        void MarkAsChild();
        void MarkOld();
    }

    /// <summary>
    /// Holds the values of the managed properties registered for <typeparamref name="T"/> and runs their business rules.
    /// </summary>
    [Serializable]
    public abstract class ManagedObjectBase<T> : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        protected ManagedObjectBase()
        {
            PropertyInfoManager.GetRegisteredProperties(GetType());
            BusinessRules = new BusinessRules(ReadProperty);
            AddBusinessRules();
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected BusinessRules BusinessRules { get; }

        /// <summary>
        /// The rules that are broken now, with their messages.
        /// </summary>
        public IReadOnlyList<BrokenRule> BrokenRulesCollection => BusinessRules.BrokenRules;

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, P>> property, string friendlyName = null, P defaultValue = default)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return RegisterProperty(((MemberExpression)body).Member.Name, friendlyName, defaultValue);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(string propertyName) => RegisterProperty<P>(propertyName, null, default);

        private static PropertyInfo<P> RegisterProperty<P>(string propertyName, string friendlyName, P defaultValue) =>
            PropertyInfoManager.Register(typeof(T), new PropertyInfo<P>(propertyName, friendlyName, defaultValue));

        protected virtual void AddBusinessRules()
        {
        }

        protected P GetProperty<P>(PropertyInfo<P> propertyInfo) => ReadProperty(propertyInfo);

        protected P ReadProperty<P>(PropertyInfo<P> propertyInfo) => (P)ReadProperty((IPropertyInfo)propertyInfo);

        protected object ReadProperty(IPropertyInfo propertyInfo) =>
            _values.TryGetValue(propertyInfo.Name, out var value) ? value : propertyInfo.DefaultValue;

        protected void LoadProperty<P>(PropertyInfo<P> propertyInfo, P value) => LoadProperty((IPropertyInfo)propertyInfo, value);

        protected void LoadProperty(IPropertyInfo propertyInfo, object value) => _values[propertyInfo.Name] = value;

        protected virtual void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// The child objects and lists held in managed properties.
        /// </summary>
        protected IEnumerable<ITrackStatus> Children
        {
            get
            {
                foreach (var value in _values.Values)
                {
                    if (value is ITrackStatus child && !ReferenceEquals(child, this))
                        yield return child;
                }
            }
        }
    }
}
