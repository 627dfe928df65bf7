// Stand-in for CSLA .NET (not served by the NuGet registry here): the local data portal, only the members TELTATRA's code calls.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Csla.Core;

namespace Csla
{
    /// <summary>
    /// Marks the method the data portal calls to fetch an object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class FetchAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a data portal method that runs on the client; this portal runs every method locally.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RunLocalAttribute : Attribute
    {
    }

    /// <summary>
    /// Creates and fetches business objects in this process.
    /// </summary>
    public static class DataPortal
    {
        /// <summary>
        /// Creates a <typeparamref name="T"/> and awaits its <see cref="FetchAttribute"/> method whose parameters take <paramref name="criteria"/>.
        /// </summary>
        public static async Task<T> FetchAsync<T>(params object[] criteria)
        {
            var target = (T)Activator.CreateInstance(typeof(T), true);
            var method = FindFetch(typeof(T), criteria)
                ?? throw new MissingMethodException($"{typeof(T).Name} has no [Fetch] method for these criteria.");
            try
            {
                if (method.Invoke(target, criteria) is Task task)
                    await task;
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
            (target as IDataPortalTarget)?.MarkOld();
            return target;
        }

        /// <summary>
        /// Creates a new, empty child.
        /// </summary>
        public static T CreateChild<T>()
        {
            var child = (T)Activator.CreateInstance(typeof(T), true);
            (child as IDataPortalTarget)?.MarkAsChild();
            return child;
        }

        private static MethodInfo FindFetch(Type type, object[] criteria)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.GetCustomAttribute<FetchAttribute>() != null)
                    .FirstOrDefault(m => Takes(m.GetParameters(), criteria));
                if (method != null)
                    return method;
            }
            return null;
        }

        private static bool Takes(ParameterInfo[] parameters, object[] criteria) =>
            parameters.Length == criteria.Length &&
            parameters.Zip(criteria, (p, c) => c == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(c)).All(ok => ok);
    }
}

namespace Csla.Data
{
    // Holds the namespace that 002's LabelView and LabelViewCollection import; nothing in it is called.
    internal static class NamespaceHolder
    {
    }
}

namespace Csla.Serialization
{
    // Holds the namespace that 002's GeneralReportView and ScheduleViewCollection import; nothing in it is called.
    internal static class NamespaceHolder
    {
    }
}
