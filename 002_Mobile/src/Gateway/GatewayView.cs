/*
 * Read-only mobile gateway record exposing the same name, credential and mobile hub fields as the
 * editable type, filled only through private setters that call LoadProperty. It applies the same
 * name, password, port and hostname rules, decrypts the stored password after loading, and reports
 * its Type as "Mobile".
 */
using System;
using System.Threading.Tasks;
using Csla;
using Csla.Core;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.BusinessRules;
using BR = Csla.Rules.CommonRules;
using TELTATRA.Notifier.Mobile.Business.Resources;
using TELTATRA.BusinessCore.Resources;
using System.Diagnostics.CodeAnalysis;

namespace TELTATRA.Notifier.Mobile.Business.Gateway
{

    [Serializable]
    public class GatewayView : Win911ReadOnlyBase<GatewayView>, IGatewayView
    {
        /// <summary>
        /// Unlike the editable type, the name carries no friendly label, and there is no demo flag.
        /// </summary>
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);
        public static readonly PropertyInfo<string> UsernameProperty = RegisterProperty<string>(c => c.Username, MobileStringResources.FriendlyName_Username);
        public static readonly PropertyInfo<string> PasswordProperty = RegisterProperty<string>(c => c.Password);
        public static readonly PropertyInfo<bool> IsMobileHubEnableProperty = RegisterProperty<bool>(c => c.IsMobileHubEnable, "IsMobileHubEnable");
        public static readonly PropertyInfo<string> HostnameProperty = RegisterProperty<string>(c => c.Hostname, "Hostname");


        /// <summary>
        /// No default is registered here, so the port reads 0 unless loaded, unlike the editable
        /// type's 59111.
        /// </summary>
        public static readonly PropertyInfo<int> MobileHubPortProperty = RegisterProperty<int>(c => c.MobileHubPort, "MobileHubPort");



        #region Properties

        /// <summary>
        /// Setters are private and use LoadProperty, so values change only during loading and never
        /// trigger rules or change tracking.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            private set { LoadProperty(NameProperty, value); }
        }

        public string Username
        {
            get { return GetProperty(UsernameProperty); }
            private set { LoadProperty(UsernameProperty, value); }
        }

        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            private set { LoadProperty(PasswordProperty, value); }
        }

        public bool IsMobileHubEnable
        {
            get { return GetProperty(IsMobileHubEnableProperty); }
            private set { LoadProperty(IsMobileHubEnableProperty, value); }
        }

        public string Hostname
        {
            get { return GetProperty(HostnameProperty); }
            private set { LoadProperty(HostnameProperty, value); }
        }

        public int MobileHubPort
        {
            get { return GetProperty(MobileHubPortProperty); }
            private set { LoadProperty(MobileHubPortProperty, value); }
        }
        #endregion

        #region Bll Events
        /// <summary> 
        /// Adds the Bll rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // The rules mirror GatewayEdit minus the demo username rule, so a loaded record can
            // still report broken rules such as an empty password.
            BusinessRules.AddRule(new BR.Required(NameProperty, string.Format(StringResources.Error_PropertyRequiredMsg, MobileStringResources.Label_SiteName)));
            BusinessRules.AddRule(new BR.Required(PasswordProperty, string.Format(StringResources.Error_PropertyRequiredMsg, MobileStringResources.FriendlyName_Password)));
            BusinessRules.AddRule(new BR.MaxLength(NameProperty, 64, MobileStringResources.Error_GatewayNameMustBeLessThan64Characters));
            BusinessRules.AddRule(new BR.MinLength(NameProperty, 1, MobileStringResources.Error_GatewayNameMustBeLessThan64Characters));

            BusinessRules.AddRule(new BR.MaxValue<int>(MobileHubPortProperty, 65535));
            BusinessRules.AddRule(new BR.MinValue<int>(MobileHubPortProperty, 0));
            BusinessRules.AddRule(new ConditionallyRequired(HostnameProperty, IsMobileHubEnableProperty, true, MobileStringResources.Error_HostnameRequired, false));

        }
        protected override async Task LoadSkippedProperties(System.Collections.Generic.Dictionary<string, object> skipped)
        {
            // The stored value is encrypted and is decrypted in place; unlike GatewayEdit, the
            // password key is not removed from skipped before the base call.
            LoadProperty(PasswordProperty, CryptoHelper.DecryptString(Password));
            await base.LoadSkippedProperties(skipped);
        }


        /// <summary>
        /// Delegates ordering to the base comparison to satisfy the IGatewayView comparison member.
        /// </summary>
        public int CompareTo(IGatewayView other) => base.CompareTo(other);

        #endregion

        /// <summary>
        /// Constant type label shared by every mobile gateway view.
        /// </summary>
        public string Type { get { return "Mobile"; } }
    }
}
