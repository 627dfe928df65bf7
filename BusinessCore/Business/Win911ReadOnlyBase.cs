using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Csla.Rules;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.SearchCriteria;

namespace TELTATRA.BusinessCore.Business
{
    /// <summary>
    /// A read-only business object that loads itself from the module's data file, or from a DTO.
    /// </summary>
    [Serializable]
    public abstract class Win911ReadOnlyBase<T> : ReadOnlyBase<T>, IDtoObject
        where T : Win911ReadOnlyBase<T>
    {
        /// <summary>
        /// Registered under the name "Id"; criteria code matches on that name, so renaming the
        /// property changes which criteria match.
        /// </summary>
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));

        public Guid Id => GetProperty(IdProperty);

        /// <summary>
        /// Reruns every business rule on each read.
        /// </summary>
        public bool IsValid
        {
            get
            {
                BusinessRules.CheckRules();
                return BrokenRulesCollection.Count == 0;
            }
        }

        /// <summary>
        /// Depends only on Id, not on whether anything was loaded.
        /// </summary>
        public bool IsEmpty => Id == Guid.Empty;

        protected T This => (T)this;

        /// <summary>
        /// Set only by DoLoadFromDto; the factories use it to tell found from not found.
        /// </summary>
        private bool Loaded { get; set; }

        #region Factory Methods

        /// <summary>
        /// Fetches the object with <paramref name="id"/>; fails when none is found.
        /// </summary>
        public static Task<GenericResult<T>> FetchAsync(Guid id) => Fetch(o => o.PerformFetch(id));

        /// <summary>
        /// Fetches the first object that meets <paramref name="criteria"/>; fails when none does.
        /// </summary>
        public static Task<GenericResult<T>> FetchAsync(SearchCriteria<T> criteria) => Fetch(o => o.PerformFetch(criteria));

        /// <summary>
        /// Creates the object from <paramref name="dto"/>.
        /// </summary>
        public static Task<GenericResult<T>> CreateFromDto(object dto) => Fetch(o => o.DoLoadFromDto(dto));

        private static async Task<GenericResult<T>> Fetch(Func<T, Task> load)
        {
            var result = await Run.Safe(async () =>
            {
                // The true argument allows a non-public parameterless constructor.
                var target = (T)Activator.CreateInstance(typeof(T), true);
                await load(target);
                return target;
            });
            // A load that succeeds without loading anything becomes a failure, e.g. "No
            // ScheduleView was found."; a failed result passes through unchanged.
            return result.Succeeded && !result.Result.Loaded ? new GenericResult<T>(false, $"No {typeof(T).Name} was found.") : result;
        }

        #endregion

        #region Data Access

        protected virtual async Task PerformFetch(Guid id)
        {
            var dto = DtoMapper.Fetch(typeof(T), id);
            if (dto != null)
                await DoLoadFromDto(dto);
        }

        protected virtual async Task PerformFetch(SearchCriteria<T> criteria)
        {
            // Only the first match is loaded; no match leaves the object unloaded.
            var dto = DtoMapper.Search(criteria).FirstOrDefault();
            if (dto != null)
                await DoLoadFromDto(dto);
        }

        protected static Task LoadFromDto(object dto, T target) => target.DoLoadFromDto(dto);

        protected async Task DoLoadFromDto(object dto)
        {
            await DtoMapper.Load(this, dto);
            // Set after the mapper finishes, so a load that throws leaves the object unloaded.
            Loaded = true;
        }

        /// <summary>
        /// Loads the properties that the DTO has no member for; <paramref name="skipped"/> holds their names.
        /// </summary>
        protected virtual Task LoadSkippedProperties(Dictionary<string, object> skipped) => Task.CompletedTask;

        #endregion

        /// <summary>
        /// Orders by name, where the object has one, else by id.
        /// </summary>
        public int CompareTo(object other) => string.Compare(SortKey(this), SortKey(other), StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// Keys compare case-insensitively in the current culture; an object without a Name, or
        /// with a null one, sorts by its Id text, and a null key sorts before any other.
        /// </summary>
        private static string SortKey(object item) =>
            (item?.GetType().GetProperty("Name")?.GetValue(item) ?? (item as IDtoObject)?.ReadValue(IdProperty))?.ToString();

        /// <summary>
        /// These explicit members give the mapper access to the protected CSLA read and load
        /// methods.
        /// </summary>
        object IDtoObject.ReadValue(IPropertyInfo property) => ReadProperty(property);

        void IDtoObject.LoadValue(IPropertyInfo property, object value) => LoadProperty(property, value);

        Task IDtoObject.LoadSkipped(Dictionary<string, object> skipped) => LoadSkippedProperties(skipped);
    }
}
