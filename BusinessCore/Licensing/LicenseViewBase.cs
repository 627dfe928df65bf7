/*
 * Reads a module's licence into a read-only view. FetchAsync builds the derived view, asks it for
 * its licence object, awaits that object's local licence messages and then copies each registered
 * property of the view, by name, from the licence object. The derived type only supplies
 * GetLicenseObject and any further registered properties.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Csla;
using Csla.Core;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.BusinessCore.Licensing
{
    /// <summary>
    /// A read-only view of a module's licence: each registered property takes the licence object's property of its name.
    /// </summary>
    [Serializable]
    public abstract class LicenseViewBase<T> : ReadOnlyBase<T>
        where T : LicenseViewBase<T>
    {
        public static readonly PropertyInfo<bool> IsLicensedProperty = RegisterProperty<bool>(nameof(IsLicensed));

        public static readonly PropertyInfo<List<string>> LicenseMessagesProperty = RegisterProperty<List<string>>(nameof(LicenseMessages));

        public bool IsLicensed => GetProperty(IsLicensedProperty);

        public List<string> LicenseMessages => GetProperty(LicenseMessagesProperty);

        protected abstract LicenseBase GetLicenseObject();

        /// <summary>
        /// Evaluates the local licence limits and reads the licence.
        /// </summary>
        public static Task<GenericResult<T>> FetchAsync() =>
            Run.Safe(async () =>
            {
                // The second argument lets Activator use a non-public parameterless constructor.
                var view = (T)Activator.CreateInstance(typeof(T), true);
                var license = view.GetLicenseObject();
                // Awaited before the copy so that the messages and limits it evaluates are in
                // place when the properties are read.
                await license.LoadLocalLicenseMessages();
                foreach (var property in PropertyInfoManager.GetRegisteredProperties(typeof(T)))
                {
                    // Looked up on the licence's runtime type; a registered property with no
                    // public counterpart of the same name keeps its default value.
                    var member = license.GetType().GetProperty(property.Name);
                    if (member != null)
                        view.LoadProperty(property, member.GetValue(license));
                }
                return view;
            });
    }
}
