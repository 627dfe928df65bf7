/*
 * Backs a gateway edit form by wrapping a GatewayEdit model, exposing resource label and prompt
 * strings, and offering a single test button that checks the entered credentials. Refreshing by id
 * fetches the model, and a new model that passes its rules is saved right away before it is shown.
 * Whenever the model raises PropertyChanged, the view model raises a change for
 * TestCredentialsCommand. The view then re-reads the command, and its can-execute check recomputes
 * CanTestGateway, which drives the button's enabled state. Testing sends the model's connection
 * settings through TestGatewayCommand and reports the outcome in a modal alert.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Notifier.Mobile.Business.Commands;
using TELTATRA.Notifier.Mobile.Business.Gateway;
using TELTATRA.Notifier.Mobile.Business.Licensing;
using TELTATRA.Notifier.Mobile.UI.WPF.Resources;
using TELTATRA.PresentationCore;
using TELTATRA.PresentationCore.Helpers;
using TELTATRA.PresentationCore.Interfaces;
using TELTATRA.PresentationCore.Resources;
using Telerik.Windows.Controls;

namespace TELTATRA.Notifier.Mobile.UI.WPF.Gateway
{
    public class GatewayEditVM : Win911ObjectViewModelBase<GatewayEditVM, GatewayEdit, LicenseView>, IGatewayEditViewModel, IModuleType
    {
        private bool _isTestingBusy;
        private bool _canTestGateway;

        /// <summary>
        /// License checks for this module read from the shared LicenseInfo.Singleton instance.
        /// </summary>
        public override PresentationCore.Licensing.LicenseInfoBase<LicenseView> ModuleLicenseInfo => LicenseInfo.Singleton;


        /// <summary>
        /// Re-exposes the base saved model typed as IGatewayEdit for interface consumers.
        /// </summary>
        public new IGatewayEdit SavedModel => base.SavedModel;

        public GatewayEditVM()
        {
            // The button binds by property name to this view model, so renaming
            // TestCredentialsCommand, LabelTest or CanTestGateway silently breaks it;
            // FallbackValue false keeps it disabled until the binding resolves.
            ButtonCommands = new System.Collections.ObjectModel.ReadOnlyCollection<ButtonCommand>(
                new[]
                {
                    new ButtonCommand()
                    {
                        Command = new Binding("TestCredentialsCommand"){ Mode = BindingMode.OneWay },
                        Text = new Binding("LabelTest"){ Mode = BindingMode.OneWay},
                        IsEnabled = new Binding("CanTestGateway"){ Mode = BindingMode.OneWay, FallbackValue = false},
                        Alignment = ButtonAlignment.Left
                    }
                });
        }

        public string Label_SiteName => MobileStringResources.Label_SiteName;
        public string Label_Username => MobileStringResources.Label_Username;
        public string Label_Password => StringResources.Label_Password;
        public string Prompt_SiteName => MobileStringResources.Prompt_SiteName;
        public string Prompt_UserName => MobileStringResources.Prompt_UserName;
        public string Prompt_Password => MobileStringResources.Prompt_Password;
        public string Label_Minutes => StringResources.Label_Minutes;
        public string Label_OnlineGatewayManagement => MobileStringResources.Label_OnlineGatewayManagement;
        public string LabelTest => MobileStringResources.Label_Test;
        public string MessageTesting => MobileStringResources.Message_Testing;
        public string Label_MobileHub => MobileStringResources.Label_MobileHub;
        public string Label_Enable => MobileStringResources.Label_Enable;
        public string Label_Hostname => MobileStringResources.Label_Hostname;
        public string Label_Port => MobileStringResources.Label_Port;
        public string Prompt_Hostname => MobileStringResources.Prompt_Hostname;

        /// <summary>
        /// Runs the base save, then calls the parameterless RefreshVM before handing back the model
        /// that the save produced.
        /// </summary>
        protected override async Task<GatewayEdit> SaveAsync()
        {
            var model = await base.SaveAsync();

            await RefreshVM();

            return model;
        }

        /// <inheritdoc />
        public override async Task<GenericResult> RefreshVM(Guid id)
        {
            var response = await GatewayEdit.FetchAsync(id);

            if (response.Succeeded)
            {
                // Rules are checked before IsSavable is read so that the savable state reflects
                // current validation.
                response.Result.CheckAllRules();

                // A new, savable model is stored at once; if the save still reports IsNew, control
                // falls through to the final refresh with the unsaved fetched model.
                if (response.Result.IsNew && response.Result.IsSavable)
                {
                    var savedModel = await response.Result.SaveAsync();

                    if (!savedModel.IsNew)
                        return await RefreshVM(savedModel);
                }
                else
                {
                    return await RefreshVM(response.Result);
                }
            }
            else
            {
                // A failed fetch still refreshes with whatever Result the response carries.
                return await RefreshVM(response.Result);
            }

            return await RefreshVM(response.Result);
        }

        protected override void OnRefreshed()
        {
            // Skips the base refresh handling when no model is loaded.
            if (Model == null)
                return;

            base.OnRefreshed();
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old model to the new one so a replaced
        /// model no longer drives this view model.
        /// </summary>
        protected override void OnModelChanged(GatewayEdit oldValue, GatewayEdit newValue)
        {
            if (oldValue != null)
                oldValue.PropertyChanged -= Model_PropertyChanged;

            if (newValue != null)
                newValue.PropertyChanged += Model_PropertyChanged;

            base.OnModelChanged(oldValue, newValue);
        }

        private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any model property change, such as an edited password, makes the view re-query the
            // command and so re-evaluate UpdateCanTest.
            OnPropertyChanged(nameof(TestCredentialsCommand));
        }

        public bool IsTestingBusy
        {
            get => _isTestingBusy;
            set
            {
                if (_isTestingBusy == value)
                    return;

                _isTestingBusy = value;

                OnPropertyChanged(nameof(IsTestingBusy));
                // Busy state feeds into UpdateCanTest, so the command is re-announced here as
                // well.
                OnPropertyChanged(nameof(TestCredentialsCommand));
            }
        }

        /// <summary>
        /// A new DelegateCommand is built on every read; its can-execute delegate also updates
        /// CanTestGateway as a side effect.
        /// </summary>
        public ICommand TestCredentialsCommand => new DelegateCommand(async o => await TestCredentials(), o => UpdateCanTest());

        #region Command Methods

        private bool UpdateCanTest()
        {
            // For example, Username "admin" with Password "  " gives false, because
            // whitespace-only values count as empty.
            CanTestGateway = !IsTestingBusy && Model != null && !string.IsNullOrWhiteSpace(Model.Username) && !string.IsNullOrWhiteSpace(Model.Password);

            return CanTestGateway;
        }

        public bool CanTestGateway
        {
            get => _canTestGateway;
            private set => SetProperty(ref _canTestGateway, value);
        }

        private async Task TestCredentials()
        {
            IsUiBusy = true;

            if (Model == null)
                return;

            // The test uses the current, possibly unsaved, field values rather than the stored
            // record.
            var response = await TestGatewayCommand.ExecuteAsync(Model.Username, Model.Password, Model.IsMobileHubEnable, Model.Hostname, Model.MobileHubPort);

            IsUiBusy = false;

            if (!response.Succeeded)
                Logger.Log(LogType.Error, response.Error);

            // On success the alert shows the returned Reason; on a failed call it shows the
            // runtime-not-running message instead.
            RadWindow.Alert(new DialogParameters
            {
                OkButtonContent = StringResources.Command_OK,
                Content = new System.Windows.Controls.TextBlock
                {
                    TextWrapping = System.Windows.TextWrapping.Wrap,
                    MaxWidth = 360,
                    Text = (response.Succeeded ? response.Result.Reason : Business.Resources.MobileStringResources.Error_NotifierRuntimeNotRunning),
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                    Padding = new System.Windows.Thickness(0,0,10,0)
                },
                Header = StringResources.Label_ConnectionResult,
                ContentStyle = response.Succeeded && response.Result.Result ? Win911ThemeManager.AlertSuccessStyle : Win911ThemeManager.AlertErrorStyle
            });
        }

        #endregion

        /// <summary>
        /// Casts to the concrete GatewayEdit, so any other IGatewayEdit implementation throws
        /// InvalidCastException.
        /// </summary>
        public async Task<GenericResult> RefreshVM(IGatewayEdit model) => await base.RefreshVM((GatewayEdit)model);

        public string Type => "Mobile";

        IGatewayEdit IWin911ViewModel<IGatewayEdit>.Model => Model;

        #region IGatewayEditViewModel

        /// <summary>
        /// Casts to GatewayEditVM, so copying only works from a view model of this exact type.
        /// </summary>
        public async Task InitializeFromCopy(IGatewayEditViewModel originalViewModel) => await base.InitializeFromCopy((GatewayEditVM)originalViewModel);
        #endregion
    }
}
