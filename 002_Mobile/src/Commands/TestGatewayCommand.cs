using System;
using System.Threading.Tasks;

using Csla;

using TELTATRA.BusinessCore;
using TELTATRA.BusinessCore.BusinessObjects;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Notifier.Mobile.Business.MobileConfigurationService;
using TELTATRA.Notifier.Mobile.Business.Resources;

namespace TELTATRA.Notifier.Mobile.Business.Commands
{
    /// <summary>
    /// Asks the configuration service to test gateway credentials against the given host and port.
    /// Result and Reason carry the outcome.
    /// </summary>
    [Serializable]
    public class TestGatewayCommand : BusinessCore.BusinessObjects.Win911CommandAsync<TestGatewayCommand>
    {
        #region Fields

        /// <summary>
        ///     The <see cref="UsernameProperty" />
        /// </summary>
        public static readonly PropertyInfo<string> UsernameProperty = RegisterProperty<string>(c => c.Username);

        /// <summary>
        ///     The <see cref="PasswordProperty" />
        /// </summary>
        public static readonly PropertyInfo<string> PasswordProperty = RegisterProperty<string>(c => c.Password);

        /// <summary>
        ///     The <see cref="IsHubUsedProperty" />
        /// </summary>
        public static readonly PropertyInfo<bool> IsHubUsedProperty = RegisterProperty<bool>(c => c.IsHubUsed);

        /// <summary>
        ///     The <see cref="HostNameProperty" />
        /// </summary>
        public static readonly PropertyInfo<string> HostNameProperty = RegisterProperty<string>(c => c.HostName);

        /// <summary>
        ///     The <see cref="PortProperty" />
        /// </summary>
        public static readonly PropertyInfo<int> PortProperty = RegisterProperty<int>(c => c.Port);

        /// <summary>
        ///     The <see cref="ReasonProperty" />
        /// </summary>
        public static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>(c => c.Reason);

        /// <summary>
        ///     The <see cref="ResultProperty" />
        /// </summary>
        public static readonly PropertyInfo<bool> ResultProperty = RegisterProperty<bool>(c => c.Result);

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the username.
        /// </summary>
        public string Username
        {
            get => ReadProperty(UsernameProperty);

            // LoadProperty skips CSLA rules and authorization, so these inputs reach the service
            // without any business-rule checks here.
            private set => LoadProperty(UsernameProperty, value);
        }

        /// <summary>
        ///     Gets the password.
        /// </summary>
        public string Password
        {
            get => ReadProperty(PasswordProperty);

            private set => LoadProperty(PasswordProperty, value);
        }

        /// <summary>
        ///     Gets a value indicating whether [use TELTATRA hub].
        /// </summary>
        public bool IsHubUsed
        {
            get => ReadProperty(IsHubUsedProperty);

            private set => LoadProperty(IsHubUsedProperty, value);
        }

        /// <summary>
        ///     Gets the name of the host.
        /// </summary>
        public string HostName
        {
            get => ReadProperty(HostNameProperty);

            private set => LoadProperty(HostNameProperty, value);
        }

        /// <summary>
        ///     Gets the port.
        /// </summary>
        public int Port
        {
            get => ReadProperty(PortProperty);

            private set => LoadProperty(PortProperty, value);
        }

        /// <summary>
        ///     Gets the reason.
        /// </summary>
        /// <value>The reason.</value>
        public string Reason
        {
            get => ReadProperty(ReasonProperty);

            private set => LoadProperty(ReasonProperty, value);
        }

        /// <summary>
        ///     Gets the result.
        /// </summary>
        /// <value>The result.</value>
        public bool Result
        {
            get => ReadProperty(ResultProperty);

            private set => LoadProperty(ResultProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Executes the asynchronous.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="isHubUsed">If set to <c>true</c> [is hub used].</param>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="port">The port.</param>
        /// <returns>
        ///     <see cref="GenericResult{TestGatewayCommand}" />
        /// </returns>
        public static async Task<BusinessCore.MessageData.GenericResult<TestGatewayCommand>> ExecuteAsync(string username, string password, bool isHubUsed, string hostName, int port)
        {
            // Exceptions raised while building or running the command are logged and returned as a
            // failed result carrying the exception message, instead of propagating to the caller.
            try
            {
                // All five values are copied onto the command before execution;
                // PerformExecuteAsync reads them from the command's properties.
                return await ExecuteAsync(
                    command =>
                    {
                        command.Username = username;
                        command.Password = password;
                        command.IsHubUsed = isHubUsed;
                        command.HostName = hostName;
                        command.Port = port;
                    });
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
                return new BusinessCore.MessageData.GenericResult<TestGatewayCommand>(false, exception.Message);
            }
        }

        /// <summary>
        ///     Performs the Command's Execute operation
        /// </summary>
        protected override async Task PerformExecuteAsync()
        {
            // The ModuleInformation passes empty strings for its last two fields; only the system
            // and module type identify the caller.
            var result = await Invoker<IConfigurationService, ConfigurationServiceClient>.TryInvokePreferredAsync(
                client => client.TestGatewayCredentialsAsync(Username, Password, IsHubUsed, HostName, Port),
                new ModuleInformation(ModuleInfo.System, ModuleInfo.ModuleType, string.Empty, string.Empty));

            // Result is true only when the service call succeeds and the gateway test itself
            // passes.
            Result = result.Succeeded && result.Result.Succeeded;
            // Reason has three outcomes: the call failed gives the runtime-not-running message;
            // the test passed gives the success message; the test failed gives the error from
            // ValidResult.
            Reason = result.Succeeded ?
                                  result.Result.Succeeded ?
                                  MobileStringResources.Message_ConnectionTestSuccessful
                                  : result.ValidResult.Error
                                  : MobileStringResources.Error_NotifierRuntimeNotRunning;
        }

        #endregion
    }
}
