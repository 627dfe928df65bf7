/*
 * A CSLA async command that asks the configuration service to resend an invitation to one email
 * address and reports the outcome. The static ExecuteAsync hands the base class a setup delegate
 * that stores the address, and the base class then runs PerformExecuteAsync. That method calls the
 * service through the Invoker helper and maps the reply onto Result and Reason. All three
 * properties have private setters backed by LoadProperty, so only the command itself assigns them.
 */
using System;
using System.Threading.Tasks;

using Csla;

using TELTATRA.BusinessCore.BusinessObjects;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Notifier.Mobile.Business.MobileConfigurationService;
using TELTATRA.Notifier.Mobile.Business.Resources;

namespace TELTATRA.Notifier.Mobile.Business.Commands
{
    [Serializable]
    public class EmailInvitationCommand : Win911CommandAsync<EmailInvitationCommand>
    {
        #region Fields

        /// <summary>
        ///     The <see cref="Email" /> property.
        /// </summary>
        public static readonly PropertyInfo<string> EmailProperty =
            RegisterProperty<string>(c => c.Email);

        /// <summary>
        ///     The <see cref="Reason" /> property.
        /// </summary>
        public static readonly PropertyInfo<string> ReasonProperty =
            RegisterProperty<string>(c => c.Reason);

        /// <summary>
        ///     The <see cref="Result" /> property.
        /// </summary>
        public static readonly PropertyInfo<bool> ResultProperty =
            RegisterProperty<bool>(c => c.Result);

        #endregion

        #region Properties

        /// <summary>
        ///     The email
        /// </summary>
        public string Email
        {
            get => ReadProperty(EmailProperty);
            private set => LoadProperty(EmailProperty, value);
        }

        /// <summary>
        ///     The reason
        /// </summary>
        public string Reason
        {
            get => ReadProperty(ReasonProperty);

            private set => LoadProperty(ReasonProperty, value);
        }

        /// <summary>
        ///     The result
        /// </summary>
        public bool Result
        {
            get => ReadProperty(ResultProperty);

            private set => LoadProperty(ResultProperty, value);
        }

        #endregion

        public EmailInvitationCommand()
        {
        }

        #region Methods

        /// <summary>
        ///     Executes the asynchronous.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>
        ///     A <see cref="GenericResult" /> with of this operation
        /// </returns>
        public static async Task<GenericResult<EmailInvitationCommand>> ExecuteAsync(string email)
        {
            // The delegate sets Email on the new command before the base class runs it; it can use
            // the private setter because it is declared inside the class.
            return await ExecuteAsync(
                command => { command.Email = email; });
        }

        /// <summary>
        ///     Performs the Command's Execute operation
        /// </summary>
        protected override async Task PerformExecuteAsync()
        {
            var result = await Invoker<IConfigurationService, ConfigurationServiceClient>.TryInvokePreferredAsync(
                service => service.ResendInvitationAsync(Email),
                new ModuleInformation(ModuleInfo.System, ModuleInfo.ModuleType, string.Empty, string.Empty));

            // When no reply object comes back, Result and Reason are left unassigned rather than
            // set to a failure message.
            if (result != null)
            {
                // True only when the call went through and the service also reports success; a
                // reachable service that refuses the resend gives false.
                Result = result.Succeeded && result.Result.Succeeded;
                // For example, a reply that succeeded but carries the service error "x" gives
                // Result false and Reason "x". A failed call gives the runtime-not-running
                // message, and a successful call with no inner result gives a null Reason.
                Reason = result.Succeeded ? result.Result?.Error : MobileStringResources.Error_NotifierRuntimeNotRunning;
            }
        }

        #endregion
    }
}
