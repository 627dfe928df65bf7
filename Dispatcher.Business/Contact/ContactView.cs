using System;
using Csla;
using TELTATRA.BusinessCore.Business;

namespace TELTATRA.Dispatcher.Business.Contact
{
    /// <summary>
    /// A contact, who has connections, read from the Dispatcher's data file.
    /// </summary>
    [Serializable]
    public class ContactView : Win911ReadOnlyBase<ContactView>
    {
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);

        public string Name => GetProperty(NameProperty);
    }

    /// <summary>
    /// The contacts of the Dispatcher.
    /// </summary>
    [Serializable]
    public class ContactViewCollection : Win911ReadOnlyListBase<ContactViewCollection, ContactView>
    {
    }
}
