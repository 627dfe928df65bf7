/*
 * Bridges business classes that expose static FetchAsync(Guid) and FetchAllAsync() to the instance
 * interfaces IObjectFactory and IObjectCollectionFactory. Both factories go through Call, which
 * finds the static method by reflection and invokes it, then through Cast, which turns the
 * GenericResult of the concrete type into one of the interface type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.Factories
{
    /// <summary>
    /// Fetches business objects by id, seen through their interface.
    /// </summary>
    public interface IObjectFactory<TObjectInterface>
    {
        Task<GenericResult<TObjectInterface>> FetchAsync(Guid id);
    }

    /// <summary>
    /// Fetches every business object of a kind, seen through their interface.
    /// </summary>
    public interface IObjectCollectionFactory<TObjectInterface>
    {
        Task<GenericResult<IEnumerable<TObjectInterface>>> FetchAllAsync();
    }

    /// <summary>
    /// Calls the static <c>FetchAsync(Guid)</c> of <typeparamref name="TBusinessObject"/>.
    /// </summary>
    public class GenericObjectFactory<TBusinessObject, TObjectInterface> : IObjectFactory<TObjectInterface>
    {
        /// <summary>
        /// The cast goes through object because no constraint ties TBusinessObject to
        /// TObjectInterface; an object that does not implement the interface throws
        /// InvalidCastException.
        /// </summary>
        public async Task<GenericResult<TObjectInterface>> FetchAsync(Guid id) =>
            Cast(await Call<TBusinessObject>(typeof(TBusinessObject), "FetchAsync", id), r => (TObjectInterface)(object)r);

        /// <summary>
        /// The overload is chosen by the runtime types of args, so a null argument throws before
        /// the lookup; FlattenHierarchy lets a static declared on a base class match.
        /// </summary>
        internal static Task<GenericResult<T>> Call<T>(Type type, string name, params object[] args) =>
            (Task<GenericResult<T>>)type.GetMethod(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, null,
                args.Select(a => a.GetType()).ToArray(), null).Invoke(null, args);

        /// <summary>
        /// On failure convert never runs and only the error is carried over; a success with a null
        /// Result passes null to convert.
        /// </summary>
        internal static GenericResult<TTo> Cast<TFrom, TTo>(GenericResult<TFrom> result, Func<TFrom, TTo> convert) =>
            result.Succeeded ? new GenericResult<TTo>(convert(result.Result)) : new GenericResult<TTo>(false, result.Error);
    }

    /// <summary>
    /// Calls the static <c>FetchAllAsync()</c> of <typeparamref name="TCollection"/>.
    /// </summary>
    public class GenericCollectionFactory<TBusinessObject, TCollection, TObjectInterface> : IObjectCollectionFactory<TObjectInterface>
        where TCollection : IEnumerable<TBusinessObject>
    {
        /// <summary>
        /// ToList copies the elements at once, so an element that fails the cast throws here rather
        /// than when the caller enumerates.
        /// </summary>
        public async Task<GenericResult<IEnumerable<TObjectInterface>>> FetchAllAsync() =>
            GenericObjectFactory<TBusinessObject, TObjectInterface>.Cast(
                await GenericObjectFactory<TBusinessObject, TObjectInterface>.Call<TCollection>(typeof(TCollection), "FetchAllAsync"),
                list => list.Cast<TObjectInterface>().ToList().AsEnumerable());
    }
}
