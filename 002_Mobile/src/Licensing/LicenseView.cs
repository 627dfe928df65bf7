using System;
using Csla;
using TELTATRA.BusinessCore.Licensing;

namespace TELTATRA.Notifier.Mobile.Business.Licensing
{
    /// <summary>
    /// This object is a read only representation of <see cref="License"/>
    /// </summary>
    [Serializable]
    public class LicenseView : LicenseViewBase<LicenseView>
    {
        /// <summary>
        /// Gets the ConnectionLimit
        /// </summary>
        public uint ConnectionLimit
        {
            get { return GetProperty(ConnectionLimitProperty); }
            // LoadProperty stores the value without running CSLA rules or authorization and
            // without marking the object dirty.
            private set { LoadProperty(ConnectionLimitProperty, value); }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseView"/> class.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla.Core.IEditableObject. This is only available
        /// to support the factory methods.
        /// </remarks>
        public LicenseView()
        { }

        /// <summary>
        /// Gets License object
        /// </summary>
        /// <returns>Returns License object</returns>
        protected override LicenseBase GetLicenseObject()
        {
            // The singleton is returned, so every view reads the same license state.
            return License.Instance;
        }

        #region Metadata

        /// <summary>
        /// Connection Limit metadata
        /// </summary>
        public static readonly PropertyInfo<uint> ConnectionLimitProperty = RegisterProperty<uint>(nameof(ConnectionLimit));

        #endregion
    }
}
