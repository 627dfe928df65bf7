using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using Csla.Rules;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.SearchCriteria;

namespace TELTATRA.BusinessCore.Business
{
    /// <summary>
    /// An editable business object kept in the module's data file: fetched, created when new, inserted, updated and deleted there with its child lists.
    /// </summary>
    [Serializable]
    public abstract class Win911BusinessBase<T> : BusinessBase<T>, IDtoObject
        where T : Win911BusinessBase<T>
    {
        public static readonly PropertyInfo<Guid> IdProperty = RegisterProperty<Guid>(nameof(Id));

        public Guid Id => GetProperty(IdProperty);

        public bool IsEmpty => Id == Guid.Empty;

        /// <summary>
        /// The data access the object goes through.
        /// </summary>
        protected string DalFactoryType => typeof(DataStore).FullName;

        #region Factory Methods

        /// <summary>
        /// Fetches the object with <paramref name="id"/>, or creates a new one with that id when the data file has none.
        /// </summary>
        public static Task<GenericResult<T>> FetchAsync(Guid id) =>
            Run.Safe(async () =>
            {
                var target = (T)Activator.CreateInstance(typeof(T), true);
                await target.PerformFetch(id);
                target.FinishFetch();
                return target;
            });

        /// <summary>
        /// Fetches the first object that meets <paramref name="criteria"/>; fails when none does.
        /// </summary>
        public static async Task<GenericResult<T>> FetchAsync(SearchCriteria<T> criteria)
        {
            var result = await Run.Safe(async () =>
            {
                var target = (T)Activator.CreateInstance(typeof(T), true);
                await target.PerformFetch(criteria);
                target.FinishFetch();
                return target;
            });
            return result.Succeeded && result.Result.IsNew ? new GenericResult<T>(false, $"No {typeof(T).Name} was found.") : result;
        }

        #endregion

        /// <summary>
        /// Runs every business rule of the object.
        /// </summary>
        public void CheckAllRules() => BusinessRules.CheckRules();

        /// <summary>
        /// Makes the object (and its children) new again, with a new id unless <paramref name="keepAllPropertyValues"/>.
        /// </summary>
        public void MakeNew(bool keepAllPropertyValues)
        {
            if (!keepAllPropertyValues)
                LoadProperty(IdProperty, Guid.NewGuid());
            MarkNew();
            MakeChildrenNew(keepAllPropertyValues);
        }

        #region Data Access

        protected virtual Task PerformCreate()
        {
            LoadProperty(IdProperty, Guid.NewGuid());
            MarkNew();
            BusinessRules.CheckRules();
            return Task.CompletedTask;
        }

        protected virtual async Task PerformFetch(Guid id)
        {
            var dto = DtoMapper.Fetch(typeof(T), id);
            if (dto == null)
            {
                await PerformCreate();
                LoadProperty(IdProperty, id);
                return;
            }
            await DtoMapper.Load(this, dto);
        }

        protected virtual async Task PerformFetch(SearchCriteria<T> criteria)
        {
            var dto = DtoMapper.Search(criteria).FirstOrDefault();
            if (dto == null)
                return;
            await DtoMapper.Load(this, dto);
        }

        protected virtual async Task PerformInsert()
        {
            UpdateBusinessBaseProperties();
            UpdateChildAssociations();
            DataStore.Singleton.Save(DtoMapper.ToDto(this));
            await SaveChildren();
        }

        protected virtual async Task PerformUpdate()
        {
            UpdateBusinessBaseProperties();
            UpdateChildAssociations();
            DataStore.Singleton.Save(DtoMapper.ToDto(this));
            await SaveChildren();
        }

        /// <summary>
        /// Deletes the objects that meet <paramref name="criteria"/>, with the children of this object.
        /// </summary>
        protected virtual Task PerformDelete(SearchCriteria<T> criteria)
        {
            foreach (var dto in DtoMapper.Search(criteria).ToList())
                DataStore.Singleton.Delete(dto.GetType(), dto.Id);
            foreach (var list in Children.OfType<IChildList>())
                list.DeleteAll();
            return Task.CompletedTask;
        }

        protected virtual Task LoadSkippedProperties(Dictionary<string, object> skipped) => Task.CompletedTask;

        /// <summary>
        /// Sets the properties the object keeps about itself before it is stored.
        /// </summary>
        protected virtual void UpdateBusinessBaseProperties()
        {
        }

        /// <summary>
        /// Points the children at this object before they are stored.
        /// </summary>
        protected virtual void UpdateChildAssociations()
        {
        }

        protected virtual void MakeChildrenNew(bool keepAllPropertyValues = false)
        {
        }

        protected override Task DataPortal_Insert() => PerformInsert();

        protected override Task DataPortal_Update() => PerformUpdate();

        protected override Task DataPortal_DeleteSelf() => PerformDelete(new SearchCriteria<T>(new SearchCriterion(IdProperty, Id)));

        /// <summary>
        /// Stores the object as a child of a list that is being saved.
        /// </summary>
        internal async Task SaveAsChild(bool delete)
        {
            if (delete)
                await PerformDelete(new SearchCriteria<T>(new SearchCriterion(IdProperty, Id)));
            else if (IsNew)
                await PerformInsert();
            else if (IsDirty)
                await PerformUpdate();
            MarkOld();
        }

        private async Task SaveChildren()
        {
            foreach (var list in Children.OfType<IChildList>())
                await list.Save();
        }

        private void FinishFetch()
        {
            if (!IsNew)
                MarkOld();
            BusinessRules.CheckRules();
        }

        #endregion

        object IDtoObject.ReadValue(IPropertyInfo property) => ReadProperty(property);

        void IDtoObject.LoadValue(IPropertyInfo property, object value) => LoadProperty(property, value);

        async Task IDtoObject.LoadSkipped(Dictionary<string, object> skipped)
        {
            await LoadSkippedProperties(skipped);
            MarkOld();
        }
    }

    /// <summary>
    /// A child list that its parent saves and deletes.
    /// </summary>
    internal interface IChildList
    {
        Task Save();

        void DeleteAll();
    }
}
