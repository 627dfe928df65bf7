/*
 * Editable mobile gateway record holding a name, credentials and mobile hub connection settings,
 * with validation rules for each. The password is kept as plain text in memory. It is encrypted
 * only while an insert or update runs and is decrypted again on load. The demo flag is not read
 * from storage but recomputed from configuration every time the object is loaded. After each save
 * the mobile runtime is told about the gateway in the background, using the name it had before the
 * save and the new name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.BusinessRules;
using BR = Csla.Rules.CommonRules;
using TELTATRA.Notifier.Mobile.Business.Resources;
using TELTATRA.BusinessCore.Resources;
using TELTATRA.Notifier.Mobile.Business.Demo;
using TELTATRA.BusinessCore.Extensions;

namespace TELTATRA.Notifier.Mobile.Business.Gateway
{
    [Serializable]
    public class GatewayEdit : Win911BusinessBase<GatewayEdit>, IGatewayEdit
    {
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name, MobileStringResources.Label_SiteName);
        public static readonly PropertyInfo<string> UsernameProperty = RegisterProperty<string>(c => c.Username, MobileStringResources.FriendlyName_Username);
        public static readonly PropertyInfo<string> PasswordProperty = RegisterProperty<string>(c => c.Password, MobileStringResources.FriendlyName_Password);
        public static readonly PropertyInfo<bool> DemoSystemProperty = RegisterProperty(c => c.DemoSystem, "Demo");

        public static readonly PropertyInfo<bool> IsMobileHubEnableProperty = RegisterProperty<bool>(c => c.IsMobileHubEnable, "IsMobileHubEnable");
        public static readonly PropertyInfo<string> HostnameProperty = RegisterProperty<string>(c => c.Hostname, "Hostname");
        /// <summary>
        /// The third argument makes 59111 the default port for a new gateway.
        /// </summary>
        public static readonly PropertyInfo<int> MobileHubPortProperty = RegisterProperty<int>(c => c.MobileHubPort, "MobileHubPort", 59111);

        /// <summary>
        /// Name the gateway had when it was loaded or last saved; sent to the mobile runtime as the
        /// old name so it can match a rename.
        /// </summary>
        public string OldGatewayName { get; set; } = string.Empty;



        #region Properties
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        public string Username
        {
            get { return GetProperty(UsernameProperty); }
            set { SetProperty(UsernameProperty, value); }
        }

        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            set { SetProperty(PasswordProperty, value); }
        }

        public bool DemoSystem
        {
            get { return GetProperty(DemoSystemProperty); }
            set { SetProperty(DemoSystemProperty, value); }
        }

        public bool IsMobileHubEnable
        {
            get { return GetProperty(IsMobileHubEnableProperty); }
            set { SetProperty(IsMobileHubEnableProperty, value); }
        }

        public string Hostname
        {
            get { return GetProperty(HostnameProperty); }
            set { SetProperty(HostnameProperty, value); }
        }

        public int MobileHubPort
        {
            get { return GetProperty(MobileHubPortProperty); }
            set { SetProperty(MobileHubPortProperty, value); }
        }
        #endregion

        #region Csla/Bll Events
        /// <summary>
        /// Adds the bll rules.
        /// </summary>

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new BR.Required(NameProperty, string.Format(StringResources.Error_PropertyRequiredMsg, MobileStringResources.Label_SiteName)));
            BusinessRules.AddRule(new BR.Required(PasswordProperty, string.Format(StringResources.Error_PropertyRequiredMsg, MobileStringResources.FriendlyName_Password)));            
            // Name must be 1 to 64 characters; the minimum-length rule reuses the 64-character
            // message.
            BusinessRules.AddRule(new BR.MaxLength(NameProperty, 64, MobileStringResources.Error_GatewayNameMustBeLessThan64Characters));
            BusinessRules.AddRule(new BR.MinLength(NameProperty, 1, MobileStringResources.Error_GatewayNameMustBeLessThan64Characters));

            // Username is validated together with DemoSystem, so its rule depends on the demo flag
            // loaded from configuration.
            BusinessRules.AddRule(new TELTATRA.Notifier.Mobile.Business.BusinessRules.ValidEmailWhenDemoSystem(UsernameProperty, DemoSystemProperty));

            // Port is limited to the 0 to 65535 TCP/UDP range.
            BusinessRules.AddRule(new BR.MaxValue<int>(MobileHubPortProperty, 65535));
            BusinessRules.AddRule(new BR.MinValue<int>(MobileHubPortProperty, 0));

            // Hostname is tied to IsMobileHubEnable being true and reports the hostname-required
            // message.
            BusinessRules.AddRule(new ConditionallyRequired(HostnameProperty, IsMobileHubEnableProperty, true, MobileStringResources.Error_HostnameRequired, false));

        }

        /// <summary>
        /// Loads the skipped property value.
        /// </summary>
        protected override async Task LoadSkippedProperties(System.Collections.Generic.Dictionary<string, object> skipped)
        {

            // Set only when empty, so the first loaded name is kept as the runtime's known name
            // until a save replaces it.
            if (string.IsNullOrEmpty(OldGatewayName))
            {
                OldGatewayName = Name;
            }
            // The stored password is encrypted; decrypting it here and removing its key from
            // skipped keeps the base load from handling it again.
            LoadProperty(PasswordProperty, CryptoHelper.DecryptString(Password));
            skipped?.Remove(PasswordProperty.Name);
            // The demo flag comes from configuration on every load, not from the stored record.
            LoadProperty(DemoSystemProperty, Demo.DemoHelper.IsDemoSystem());
            skipped?.Remove(DemoSystemProperty.Name);
            await base.LoadSkippedProperties(skipped);
        }

        protected override void UpdateBusinessBaseProperties()
        {
            base.UpdateBusinessBaseProperties();
        }


        private async Task PerformInsertOrUpdate(bool isInsert)
        {
            Logger.LogTrace();
            


            // The plain password is held so it can be restored whatever the save does.
            var normalPassword = Password;

            try
            {

                // Only the persisted copy is encrypted; LoadProperty changes the value without
                // running rules or marking the object dirty.
                LoadProperty(PasswordProperty, CryptoHelper.EncryptString(normalPassword));
                if (isInsert)
                {
                    await base.PerformInsert();
                }
                else
                {
                    await base.PerformUpdate();
                }
            }
            finally
            {
                // Restored even if the save throws, so callers never see the encrypted text; rules
                // are rechecked because LoadProperty skipped them.
                LoadProperty(PasswordProperty, normalPassword);
                BusinessRules.CheckRules();
            }
        }


        protected override async Task PerformInsert()
        {
            await PerformInsertOrUpdate(true);
            // Names are copied into locals because OldGatewayName is overwritten before the
            // background task runs; for example, renaming A to B sends (A, B) and then sets
            // OldGatewayName to B.
            string oldGatewayName = OldGatewayName, newGatewayName = Name;
            Run.Background(() => PerformUpdateGateway(Id, "Unable to inform Mobile runtime that gateway {0} is created.", oldGatewayName, newGatewayName));
            OldGatewayName = Name;
        }

        protected override async Task PerformUpdate()
        {
            await PerformInsertOrUpdate(false);
            // Same capture as in PerformInsert, so the runtime receives the pre-save and post-save
            // names.
            string oldGatewayName = OldGatewayName, newGatewayName = Name;
            Run.Background(() => PerformUpdateGateway(Id, "Unable to inform Mobile runtime that gateway {0} is updated.", oldGatewayName, newGatewayName));

            OldGatewayName = Name;
        }

        protected async Task PerformUpdateGateway(Guid id, string errorMessage, string oldGatewayName, string newGatewayName)
        {
            // Calls UpdateGatewayAsync with the old and new names through the configuration
            // service invoker; a failed outcome is only logged with the gateway id, never thrown.
            var outcome = await Invoker<MobileConfigurationService.IConfigurationService, MobileConfigurationService.ConfigurationServiceClient>.TryInvokeAllAsync(client => client.UpdateGatewayAsync(oldGatewayName, newGatewayName), new ModuleInformation(ModuleInfo.System, ModuleInfo.ModuleType, "", ""));

            if (!outcome.Succeeded)
            {
                Logger.Log(LogType.Error, 0, $"{errorMessage} id: {id.ToString()}");
            }
        }
        #endregion


    }
}
