// Stand-in for CSLA .NET (not served by the NuGet registry here): editable and read-only lists, only the members TELTATRA's code calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Csla.Core;

namespace Csla
{
    /// <summary>
    /// A list of editable children; a removed child that was saved before waits in <see cref="DeletedList"/> for the next save.
    /// </summary>
    [Serializable]
    public abstract class BusinessListBase<T, C> : ObservableCollection<C>, ITrackStatus, IDataPortalTarget
        where C : ITrackStatus
    {
        public bool IsChild { get; private set; }

        public List<C> DeletedList { get; } = new List<C>();

        public bool IsDirty => DeletedList.Count > 0 || this.Any(c => c.IsDirty);

        public bool IsValid => this.All(c => c.IsValid);

        protected void MarkAsChild() => IsChild = true;

        protected override void RemoveItem(int index)
        {
            var child = this[index];
            if (!(child is BusinessBase<C> business) || !business.IsNew)
                DeletedList.Add(child);
            base.RemoveItem(index);
        }

        void IDataPortalTarget.MarkAsChild() => MarkAsChild();

        void IDataPortalTarget.MarkOld() => DeletedList.Clear();
    }

    /// <summary>
    /// A read-only list: <see cref="ObservableCollection{T}.Add"/> is refused while <see cref="IsReadOnly"/> is set.
    /// </summary>
    [Serializable]
    public abstract class ReadOnlyListBase<T, C> : ObservableCollection<C>
    {
        public bool IsReadOnly { get; protected set; } = true;

        public bool RaiseListChangedEvents { get; set; } = true;

        protected override void InsertItem(int index, C item)
        {
            if (IsReadOnly)
                throw new NotSupportedException("The list is read-only.");
            base.InsertItem(index, item);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (RaiseListChangedEvents)
                base.OnCollectionChanged(e);
        }
    }
}

namespace Csla.Core
{
    /// <summary>
    /// A list that travels with its command object.
    /// </summary>
    [Serializable]
    public class MobileList<T> : List<T>
    {
        public MobileList()
        {
        }

        public MobileList(IEnumerable<T> items)
            : base(items)
        {
        }
    }
}
