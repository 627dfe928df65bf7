/*
 * Loads business objects into lists from the DTOs the data store holds, and saves or deletes
 * editable child lists item by item. Each read-only factory builds its list inside Run.Safe, a
 * PerformFetch overload picks the stored DTOs, and LoadItems turns each into an item through
 * DtoMapper.Convert. The editable list writes its deleted items before its current ones, each
 * through SaveAsChild, when its parent calls it through IChildList. The association list fetches
 * by two parent ids, and how those ids select items is left to its subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.SearchCriteria;

namespace TELTATRA.BusinessCore.Business
{
    /// <summary>
    /// A read-only list of business objects, loaded from the module's data file or from DTOs.
    /// </summary>
    [Serializable]
    public abstract class Win911ReadOnlyListBase<TList, TItem> : ReadOnlyListBase<TList, TItem>, IDtoList
        where TList : Win911ReadOnlyListBase<TList, TItem>
        where TItem : Win911ReadOnlyBase<TItem>
    {
        #region Factory Methods

        public static async Task<GenericResult<TList>> FetchAllAsync()
        {
            // Only a successful fetch logs its count; a failed result goes back unlogged.
            var result = await Fetch(l => l.PerformFetch());
            if (result.Succeeded)
                Logger.Log(LogType.Information, $"{typeof(TList).Name}: {result.Result.Count} loaded");
            return result;
        }

        public static Task<GenericResult<TList>> SearchAsync(IEnumerable<Guid> ids) => Fetch(l => l.PerformFetch(ids));

        public static Task<GenericResult<TList>> FetchAsync(PagedCriteria criteria) => Fetch(l => l.PerformFetch(criteria));

        public static Task<GenericResult<TList>> SearchAsync(SearchCriteria<TItem> criteria) => Fetch(l => l.PerformFetch(criteria));

        /// <summary>
        /// Creates the list through its non-public constructor (the true argument allows one) and
        /// lets load fill it, so every factory builds and reports the same way.
        /// </summary>
        private static Task<GenericResult<TList>> Fetch(Func<TList, Task> load) =>
            Run.Safe(async () =>
            {
                var list = (TList)Activator.CreateInstance(typeof(TList), true);
                await load(list);
                return list;
            });

        #endregion

        #region Data Access

        protected virtual Task PerformFetch() => LoadItems(DtoMapper.Stored(typeof(TItem)));

        /// <summary>
        /// Items keep the store's order, not the order of ids; a repeated id still adds its item
        /// once, and an empty ids list loads nothing.
        /// </summary>
        protected virtual Task PerformFetch(IEnumerable<Guid> ids) => LoadItems(DtoMapper.Stored(typeof(TItem)).Where(d => ids.Contains(d.Id)));

        /// <summary>
        /// Page counts from 1: page 3 with PageSize 20 skips 40 DTOs and takes the 41st to 60th. A
        /// page of 0 or below gives a negative skip, which Skip treats as none.
        /// </summary>
        protected virtual Task PerformFetch(PagedCriteria criteria) =>
            LoadItems(DtoMapper.Stored(typeof(TItem)).Skip((criteria.Page - 1) * criteria.PageSize).Take(criteria.PageSize));

        protected virtual Task PerformFetch(SearchCriteria<TItem> criteria) => LoadItems(DtoMapper.Search(criteria));

        /// <summary>
        /// Arguments that are not DtoBase, nulls among them, are dropped by OfType.
        /// </summary>
        protected Task LoadFromDTOs(params object[] dtos) => LoadItems(dtos.OfType<DtoBase>());

        private async Task LoadItems(IEnumerable<DtoBase> dtos)
        {
            // The base list rejects Add while IsReadOnly is set, so the flag is lifted for the
            // load and then put back as it was.
            var isReadOnly = IsReadOnly;
            IsReadOnly = false;
            foreach (var dto in dtos)
            {
                Add((TItem)await DtoMapper.Convert(dto, typeof(TItem)));
            }
            IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Lets DtoMapper.Convert fill a list-typed property from a DTO collection without knowing
        /// TList.
        /// </summary>
        Task IDtoList.LoadItems(IEnumerable<DtoBase> dtos) => LoadItems(dtos);

        #endregion
    }

    /// <summary>
    /// An editable list of business objects kept in the module's data file.
    /// </summary>
    [Serializable]
    public abstract class Win911BusinessListBase<TList, TItem> : BusinessListBase<TList, TItem>, IDtoList, IChildList
        where TList : Win911BusinessListBase<TList, TItem>
        where TItem : Win911BusinessBase<TItem>
    {
        /// <summary>
        /// Loads the stored objects that meet <paramref name="criteria"/>.
        /// </summary>
        protected virtual Task PerformFetch(SearchCriteria<TItem> criteria) => LoadItems(DtoMapper.Search(criteria));

        private async Task LoadItems(IEnumerable<DtoBase> dtos)
        {
            foreach (var dto in dtos)
            {
                Add((TItem)await DtoMapper.Convert(dto, typeof(TItem)));
            }
        }

        Task IDtoList.LoadItems(IEnumerable<DtoBase> dtos) => LoadItems(dtos);

        async Task IChildList.Save()
        {
            // Deleted items go first, and DeletedList is emptied afterwards so the next save does
            // not delete them again; each current item then inserts if new, updates if dirty, and
            // is marked old.
            foreach (var item in DeletedList)
                await item.SaveAsChild(true);
            DeletedList.Clear();
            foreach (var item in this)
                await item.SaveAsChild(false);
        }

        void IChildList.DeleteAll()
        {
            // Removes the stored DTO of every current and deleted item by its id; the list in
            // memory is left as it is.
            foreach (var item in this.Concat(DeletedList))
                DataStore.Singleton.Delete(DtoMapper.DtoTypeOf(typeof(TItem)), item.Id);
        }
    }

    /// <summary>
    /// A child list of associations between two parents.
    /// </summary>
    [Serializable]
    public abstract class Win911AssociationChildListBase<TList, TItem> : Win911BusinessListBase<TList, TItem>
        where TList : Win911AssociationChildListBase<TList, TItem>
        where TItem : Win911BusinessBase<TItem>
    {
        protected Win911AssociationChildListBase()
        {
            // Marks the list as a child, which its parent saves through IChildList.
            MarkAsChild();
        }

        /// <summary>
        /// The associations of <paramref name="parent1"/> and <paramref name="parent2"/>; <see cref="Guid.Empty"/> stands for any.
        /// </summary>
        public static Task<GenericResult<TList>> SearchAsync(Guid parent1, Guid parent2, string dalFactoryType = null) =>
            Run.Safe(async () =>
            {
                var list = (TList)Activator.CreateInstance(typeof(TList), true);
                // Which stored associations the two ids select is decided by the subclass's
                // ChildFetch.
                await list.ChildFetch(new MultipleParentCriteria(parent1, parent2));
                return list;
            });

        protected abstract Task ChildFetch(MultipleParentCriteria criteria);

        /// <summary>
        /// Lets a subclass turn its parent ids into search criteria and load through the search
        /// fetch.
        /// </summary>
        protected Task ChildFetch(SearchCriteria<TItem> criteria) => PerformFetch(criteria);
    }
}
