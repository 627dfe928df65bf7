using Csla;

using TELTATRA.BusinessCore.BusinessObjects;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.Notifier.Mobile.Business.Connection;
using TELTATRA.Notifier.Mobile.Business.Enumerations;

namespace TELTATRA.Notifier.Mobile.Business.Commands
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    #endregion

    /// <summary>
    ///     Command class for fetch of a <see cref="Connection.ConnectionView" />
    /// </summary>
    [Serializable]
    public class ConnectionFetchCommand : Win911CommandAsync<ConnectionFetchCommand>
    {
        #region Fields

        /// <summary>
        ///     The <see cref="Email" /> property.
        /// </summary>
        public static readonly PropertyInfo<string> EmailProperty =
            RegisterProperty<string>(c => c.Email);

        /// <summary>
        ///     The <see cref="RequiredObjectType" /> property.
        /// </summary>
        public static readonly PropertyInfo<ConnectionFetchType> RequiredObjectTypeProperty =
            RegisterProperty<ConnectionFetchType>(c => c.RequiredObjectType);

        /// <summary>
        ///     The <see cref="Connection" /> property.
        /// </summary>
        public static readonly PropertyInfo<ConnectionView> ConnectionProperty =
            RegisterProperty<ConnectionView>(c => c.Connection);

        /// <summary>
        ///     The <see cref="ConnectionEdit" /> property.
        /// </summary>
        public static readonly PropertyInfo<ConnectionEdit> ConnectionEditProperty =
            RegisterProperty<ConnectionEdit>(c => c.ConnectionEdit);

        /// <summary>
        ///     The <see cref="LightConnection" /> property.
        /// </summary>
        public static readonly PropertyInfo<LightConnectionView> LightConnectionProperty =
            RegisterProperty<LightConnectionView>(c => c.LightConnection);

        #endregion

        #region Properties

        /// <summary>
        ///     The email
        /// </summary>
        public string Email
        {
            get => ReadProperty(EmailProperty);

            // LoadProperty stores the value without running the authorization and rule checks that
            // SetProperty would run.
            private set => LoadProperty(EmailProperty, value);
        }

        /// <summary>
        ///     The required object type
        /// </summary>
        public ConnectionFetchType RequiredObjectType
        {
            get => ReadProperty(RequiredObjectTypeProperty);

            private set => LoadProperty(RequiredObjectTypeProperty, value);
        }

        /// <summary>
        ///     The connection view
        /// </summary>
        public ConnectionView Connection
        {
            // Stays unset unless the command ran with ConnectionFetchType.ViewObject.
            get => ReadProperty(ConnectionProperty);

            private set => LoadProperty(ConnectionProperty, value);
        }

        /// <summary>
        ///     The connection edit
        /// </summary>
        public ConnectionEdit ConnectionEdit
        {
            // Stays unset unless the command ran with ConnectionFetchType.EditObject.
            get => ReadProperty(ConnectionEditProperty);

            private set => LoadProperty(ConnectionEditProperty, value);
        }

        /// <summary>
        ///     The light connection view
        /// </summary>
        public LightConnectionView LightConnection
        {
            // Stays unset unless the command ran with ConnectionFetchType.LightObject.
            get => ReadProperty(LightConnectionProperty);

            private set => LoadProperty(LightConnectionProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Executes the asynchronous.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="type">The type.</param>
        /// <returns>A <see cref="GenericResult" /> with the result of this operation</returns>
        public static async Task<GenericResult<ConnectionFetchCommand>> ExecuteAsync(string email, ConnectionFetchType type)
        {
            // The inputs are assigned inside this callback because their setters are private to
            // the command.
            return await ExecuteAsync(command =>
            {
                command.Email = email;
                command.RequiredObjectType = type;
            });
        }

        /// <summary>
        ///     Performs the Command's Execute operation
        /// </summary>
        protected override async Task PerformExecuteAsync()
        {
            // Only the property matching RequiredObjectType is loaded on each run; the other two
            // result properties stay unset, so callers must read the one that matches the type
            // they asked for.
            switch (RequiredObjectType)
            {
                case ConnectionFetchType.LightObject:
                    // Each branch builds its criterion from the email property of the type it
                    // fetches, so the criterion always matches the object being searched.
                    var lightCriteriaList = new List<SearchCriterion>
                    {
                        new SearchCriterion(LightConnectionView.EmailAddressProperty, Email, "=")
                    };

                    await FetchLightConnectionViewAsync(lightCriteriaList);
                    break;

                case ConnectionFetchType.ViewObject:
                    var criteriaList = new List<SearchCriterion>
                    {
                        new SearchCriterion(ConnectionView.EmailAddressProperty, Email, "=")
                    };

                    await FetchConnectionView(criteriaList);
                    break;

                case ConnectionFetchType.EditObject:
                    var editCriteriaList = new List<SearchCriterion>
                    {
                        new SearchCriterion(ConnectionEdit.EmailAddressProperty, Email, "=")
                    };

                    await FetchConnectionEdit(editCriteriaList);
                    break;

                default:
                    // Any value not listed above, such as an integer cast to the enum or a member
                    // added to ConnectionFetchType without a case here, ends the command with this
                    // exception.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        ///     Fetches the connection edit.
        /// </summary>
        /// <param name="criteriaList">The criteria list.</param>
        private async Task FetchConnectionEdit(List<SearchCriterion> criteriaList)
        {
            // The value of the await is already complete, so reading Result does not block.
            ConnectionEdit = (await ConnectionEdit.FetchAsync(
                new BusinessCore.SearchCriteria.SearchCriteria<ConnectionEdit>(criteriaList))).Result;
        }

        /// <summary>
        ///     Fetches the connection view.
        /// </summary>
        /// <param name="criteriaList">The criteria list.</param>
        private async Task FetchConnectionView(List<SearchCriterion> criteriaList)
        {
            // The value of the await is already complete, so reading Result does not block.
            Connection = (await ConnectionView.FetchAsync(new SearchCriteria<ConnectionView>(criteriaList))).Result;
        }

        /// <summary>
        ///     Fetches the light connection view asynchronous.
        /// </summary>
        /// <param name="criteriaList">The criteria list.</param>
        private async Task FetchLightConnectionViewAsync(List<SearchCriterion> criteriaList)
        {
            // The value of the await is already complete, so reading Result does not block.
            LightConnection = (await LightConnectionView.FetchAsync(new SearchCriteria<LightConnectionView>(criteriaList))).Result;
        }

        #endregion
    }
}
