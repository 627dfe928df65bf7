using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Csla.Core;
using Csla.Rules;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.SearchCriteria;

namespace TELTATRA.BusinessCore.Business
{
    /// <summary>
    /// A business object whose managed properties load from a DTO.
    /// </summary>
    internal interface IDtoObject
    {
        object ReadValue(IPropertyInfo property);

        void LoadValue(IPropertyInfo property, object value);

        Task LoadSkipped(Dictionary<string, object> skipped);
    }

    /// <summary>
    /// A list of business objects that load from DTOs.
    /// </summary>
    internal interface IDtoList
    {
        Task LoadItems(IEnumerable<DtoBase> dtos);
    }

    /// <summary>
    /// Moves values between business objects and DTOs by property name, and finds a business type's DTOs in the data store.
    /// </summary>
    public static class DtoMapper
    {
        /// <summary>
        /// The DTO type of a business type: its name without a leading "Light" and a trailing "Edit" or "View", then "Dto".
        /// </summary>
        internal static Type DtoTypeOf(Type businessType)
        {
            var name = businessType.Name;
            if (name.StartsWith("Light", StringComparison.Ordinal))
                name = name.Substring(5);
            foreach (var suffix in new[] { "Edit", "View" })
            {
                if (name.EndsWith(suffix, StringComparison.Ordinal))
                    name = name.Substring(0, name.Length - suffix.Length);
            }
            return DtoBase.KnownTypes().FirstOrDefault(t => t.Name == name + "Dto")
                ?? throw new InvalidOperationException($"No DTO is declared for {businessType.Name}.");
        }

        internal static List<DtoBase> Stored(Type businessType) => DataStore.Singleton.FetchAll(DtoTypeOf(businessType));

        internal static DtoBase Fetch(Type businessType, Guid id) => DataStore.Singleton.Fetch(DtoTypeOf(businessType), id);

        internal static IEnumerable<DtoBase> Search<T>(SearchCriteria<T> criteria) =>
            DataStore.Singleton.FetchAll(DtoTypeOf(typeof(T))).Where(criteria.Matches);

        /// <summary>
        /// Loads each managed property of <paramref name="target"/> from the DTO member of its name, then lets the target load the properties the DTO lacks.
        /// </summary>
        internal static async Task Load(IDtoObject target, object dto)
        {
            var skipped = new Dictionary<string, object>();
            foreach (var property in PropertyInfoManager.GetRegisteredProperties(target.GetType()))
            {
                var member = dto.GetType().GetProperty(property.Name);
                if (member == null)
                    skipped[property.Name] = null;
                else
                    target.LoadValue(property, await Convert(member.GetValue(dto), property.Type));
            }
            await target.LoadSkipped(skipped);
        }

        /// <summary>
        /// A DTO of <paramref name="source"/>: each DTO member takes the public property of its name.
        /// </summary>
        internal static DtoBase ToDto(object source)
        {
            var dto = (DtoBase)Activator.CreateInstance(DtoTypeOf(source.GetType()));
            foreach (var member in dto.GetType().GetProperties().Where(m => m.CanWrite))
            {
                var property = source.GetType().GetProperty(member.Name, BindingFlags.Instance | BindingFlags.Public);
                if (property != null)
                    member.SetValue(dto, Convert(property.GetValue(source), member.PropertyType).Result);
            }
            return dto;
        }

        /// <summary>
        /// Converts a stored or loaded value to <paramref name="type"/>: DTOs to business objects and back, lists item by item, enums and primitives.
        /// </summary>
        public static async Task<object> Convert(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value is DtoBase dto && typeof(IDtoObject).IsAssignableFrom(type))
            {
                var item = (IDtoObject)Activator.CreateInstance(type, true);
                await Load(item, dto);
                return item;
            }
            if (typeof(IDtoObject).IsAssignableFrom(value.GetType()) && typeof(DtoBase).IsAssignableFrom(type))
                return ToDto(value);
            if (value is IEnumerable values && !(value is string))
            {
                if (typeof(IDtoList).IsAssignableFrom(type))
                {
                    var list = (IDtoList)Activator.CreateInstance(type, true);
                    await list.LoadItems(values.OfType<DtoBase>());
                    return list;
                }
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments().Single();
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                foreach (var item in values)
                    items.Add(await Convert(item, itemType));
                if (!type.IsArray)
                    return type.IsAssignableFrom(items.GetType()) ? items : Activator.CreateInstance(type, items);
                var array = Array.CreateInstance(itemType, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            if (underlying.IsEnum)
                return value is string text ? Enum.Parse(underlying, text) : Enum.ToObject(underlying, value);
            return System.Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
        }
    }
}
