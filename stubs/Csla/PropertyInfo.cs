// Stand-in for CSLA .NET (not served by the NuGet registry here): managed property metadata, only the members TELTATRA's code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Csla.Rules
{
    /// <summary>
    /// Metadata of a managed property. Declared in Csla.Rules, where every importing file of 002 sees it once.
    /// </summary>
    public interface IPropertyInfo
    {
        string Name { get; }
        string FriendlyName { get; }
        Type Type { get; }
        object DefaultValue { get; }
    }
}

namespace Csla
{
    /// <summary>
    /// Metadata of a managed property of type <typeparamref name="T"/>.
    /// </summary>
    public class PropertyInfo<T> : Rules.IPropertyInfo
    {
        private readonly string _friendlyName;

        public PropertyInfo(string name, string friendlyName = null, T defaultValue = default)
        {
            Name = name;
            _friendlyName = friendlyName;
            DefaultValue = defaultValue;
        }

        public string Name { get; }

        public string FriendlyName => string.IsNullOrEmpty(_friendlyName) ? Name : _friendlyName;

        public Type Type => typeof(T);

        public T DefaultValue { get; }

        object Rules.IPropertyInfo.DefaultValue => DefaultValue;
    }
}

namespace Csla.Core
{
    /// <summary>
    /// The properties registered for each business type.
    /// </summary>
    public static class PropertyInfoManager
    {
        private static readonly Dictionary<Type, List<Rules.IPropertyInfo>> Registered = new Dictionary<Type, List<Rules.IPropertyInfo>>();

        internal static P Register<P>(Type type, P property) where P : Rules.IPropertyInfo
        {
            lock (Registered)
            {
                if (!Registered.TryGetValue(type, out var list))
                {
                    Registered[type] = list = new List<Rules.IPropertyInfo>();
                }
                list.RemoveAll(p => p.Name == property.Name);
                list.Add(property);
            }
            return property;
        }

        /// <summary>
        /// Gets the properties registered for <paramref name="type"/>, running its static initializers first.
        /// </summary>
        public static List<Rules.IPropertyInfo> GetRegisteredProperties(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            }
            lock (Registered)
            {
                return Registered.TryGetValue(type, out var list) ? list.ToList() : new List<Rules.IPropertyInfo>();
            }
        }
    }
}
