using System;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.Notifier.Mobile.Business.Resources;

namespace TELTATRA.Notifier.Mobile.Business.Connection
{
    /// <summary>
    ///     Read-only view of a Mobile connection.
    /// </summary>
    [Serializable]
    public class ConnectionView : Win911ReadOnlyBase<ConnectionView>, IConnection
    {
        /// <summary>
        /// The name of this kind of object.
        /// </summary>
        public static string FriendlyName => MobileStringResources.ResourceManager.GetString("FriendlyName_Connection", MobileStringResources.Culture);

        /// <summary>
        /// The name property.
        /// </summary>
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);

        /// <summary>
        /// The email address property.
        /// </summary>
        public static readonly PropertyInfo<string> EmailAddressProperty = RegisterProperty<string>(c => c.EmailAddress, MobileStringResources.FriendlyName_EmailAddress);

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name => GetProperty(NameProperty);

        /// <summary>
        /// Gets the email address.
        /// </summary>
        public string EmailAddress => GetProperty(EmailAddressProperty);
    }

    /// <summary>
    ///     Read-only list of the Mobile connections.
    /// </summary>
    [Serializable]
    public class ConnectionViewCollection : Win911ReadOnlyListBase<ConnectionViewCollection, ConnectionView>
    {
    }

    /// <summary>
    ///     Light read-only view of a Mobile connection: its record only.
    /// </summary>
    [Serializable]
    public class LightConnectionView : Win911ReadOnlyBase<LightConnectionView>
    {
        /// <summary>
        /// The name property.
        /// </summary>
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);

        /// <summary>
        /// The email address property.
        /// </summary>
        public static readonly PropertyInfo<string> EmailAddressProperty = RegisterProperty<string>(c => c.EmailAddress, MobileStringResources.FriendlyName_EmailAddress);

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name => GetProperty(NameProperty);

        /// <summary>
        /// Gets the email address.
        /// </summary>
        public string EmailAddress => GetProperty(EmailAddressProperty);
    }
}
