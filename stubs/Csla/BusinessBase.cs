// Stand-in for CSLA .NET (not served by the NuGet registry here): editable, read-only and command objects, only the members TELTATRA's code calls.
using System;
using System.Linq;
using System.Threading.Tasks;
using Csla.Core;
using Csla.Rules;

namespace Csla
{
    /// <summary>
    /// An editable object: tracks new, dirty, deleted and child state, checks its rules on each change and saves through its data portal methods.
    /// </summary>
    [Serializable]
    public abstract class BusinessBase<T> : ManagedObjectBase<T>, ITrackStatus, IDataPortalTarget
    {
        private bool _isSelfDirty = true;

        public bool IsNew { get; private set; } = true;

        public bool IsDeleted { get; private set; }

        public bool IsChild { get; private set; }

        public virtual bool IsDirty => _isSelfDirty || Children.Any(c => c.IsDirty);

        public virtual bool IsValid => BusinessRules.IsValid && Children.All(c => c.IsValid);

        public virtual bool IsSavable => IsDirty && IsValid;

        protected void SetProperty<P>(PropertyInfo<P> propertyInfo, P value)
        {
            if (Equals(ReadProperty(propertyInfo), value))
                return;
            LoadProperty(propertyInfo, value);
            PropertyHasChanged(propertyInfo);
        }

        protected virtual void PropertyHasChanged(IPropertyInfo property)
        {
            MarkDirty();
            BusinessRules.CheckRules(property);
            OnPropertyChanged(property.Name);
        }

        protected void MarkAsChild() => IsChild = true;

        protected void MarkNew()
        {
            IsNew = true;
            IsDeleted = false;
            MarkDirty();
        }

        protected void MarkOld()
        {
            IsNew = false;
            _isSelfDirty = false;
        }

        protected void MarkDirty() => _isSelfDirty = true;

        /// <summary>
        /// Marks the object for deletion by the next <see cref="SaveAsync"/>.
        /// </summary>
        public void Delete()
        {
            IsDeleted = true;
            MarkDirty();
        }

        /// <summary>
        /// Inserts, updates or deletes the object through its data portal methods.
        /// </summary>
        public async Task<T> SaveAsync()
        {
            if (IsChild)
                throw new InvalidOperationException("A child object is saved by its parent.");
            if (!IsDeleted && !IsValid)
                throw new InvalidOperationException("The object is not valid: " + string.Join(" ", BrokenRulesCollection));
            if (IsDeleted)
            {
                if (!IsNew)
                    await DataPortal_DeleteSelf();
                MarkNew();
            }
            else
            {
                if (IsNew)
                    await DataPortal_Insert();
                else
                    await DataPortal_Update();
                MarkOld();
            }
            return (T)(object)this;
        }

        protected virtual Task DataPortal_Insert() => throw new NotSupportedException();

        protected virtual Task DataPortal_Update() => throw new NotSupportedException();

        protected virtual Task DataPortal_DeleteSelf() => throw new NotSupportedException();

        void IDataPortalTarget.MarkAsChild() => MarkAsChild();

        void IDataPortalTarget.MarkOld() => MarkOld();
    }

    /// <summary>
    /// A read-only object.
    /// </summary>
    [Serializable]
    public abstract class ReadOnlyBase<T> : ManagedObjectBase<T>
    {
    }

    /// <summary>
    /// A command object.
    /// </summary>
    [Serializable]
    public abstract class CommandBase<T> : ManagedObjectBase<T>
    {
    }
}
