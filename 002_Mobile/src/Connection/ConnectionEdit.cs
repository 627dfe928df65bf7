using Csla.Rules;
using Csla.Rules.CommonRules;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Extensions;
using TELTATRA.BusinessCore.SearchCriteria;
using TELTATRA.BusinessCore.Messages;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Resources;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Notifier.Mobile.Business.AssociationObjects;
using TELTATRA.Notifier.Mobile.Business.Demo;
using TELTATRA.Notifier.Mobile.Business.BusinessRules;
using TELTATRA.Notifier.Mobile.Business.DispatcherRuntimeConfigurationServiceReference;
using TELTATRA.Notifier.Mobile.Business.Enumerations;
using TELTATRA.Notifier.Mobile.Business.MobileConfigurationService;
using TELTATRA.Notifier.Mobile.Business.Resources;

namespace TELTATRA.Notifier.Mobile.Business.Connection
{
    /// <summary>
    ///     Data portal business object for editing <cref> Connection. </cref>
    /// </summary>
    [Serializable]
    public class ConnectionEdit : Win911BusinessBase<ConnectionEdit>, IConnection
    {
        /// <summary>
        /// The name property.
        /// </summary>
        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name, StringResources.Label_Name);
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get => GetProperty(NameProperty);
            set => SetProperty(NameProperty, value);
        }

        /// <summary>
        /// The description property.
        /// </summary>
        public static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get => GetProperty(DescriptionProperty);
            set => SetProperty(DescriptionProperty, value);
        }

        /// <summary>
        /// The schedule property.
        /// </summary>
        public static readonly PropertyInfo<Guid> ScheduleProperty = RegisterProperty<Guid>(c => c.Schedule, StringResources.Label_Schedule, Win911Defaults.ScheduleAlways);
        /// <summary>
        /// Gets or sets the schedule id.
        /// </summary>
        /// <value>The schedule id.</value>
        public Guid Schedule
        {
            get => GetProperty(ScheduleProperty);
            set => SetProperty(ScheduleProperty, value);
        }

        /// <summary>
        /// Gets or sets the contact id. Please use this instead of PersonId.
        /// </summary>
        /// <value>The contact id.</value>
        public static PropertyInfo<Guid> ContactIdProperty { get; } = RegisterProperty<Guid>(c => c.ContactId, StringResources.Label_Contact, Guid.Empty);

        /// <summary>
        /// Gets or sets the contact id. Please use this instead of PersonId.
        /// </summary>
        /// <value>The contact id.</value>
        public Guid ContactId
        {
            get => GetProperty(ContactIdProperty);
            set => SetProperty(ContactIdProperty, value);
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public string Type => "Mobile";

        /// <summary>
        /// Gets or sets a value indicating whether [acknowledgeable].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [acknowledgeable]; otherwise, <c>false</c>.
        /// </value>
        public bool Acknowledgeable
        {
            // Derived from AckType rather than stored. True maps to CloseOut (2) and false to None
            // (0), so no other AckType survives a write through this property.
            get => AckType != AckType.None;
            set => AckType = value ? AckType.CloseOut : AckType.None;
        }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString
        {
            // Alias of EmailAddress. PropertyHasChanged raises its notification because it has no
            // registered property of its own.
            get => EmailAddress;
            set => EmailAddress = value;
        }

        /// <summary>
        /// Gets or sets the roles.
        /// </summary>
        /// <value>The roles.</value>
        public Collection<Guid> Roles => new Collection<Guid>(RoleAssociations.Select(o => o.RoleId).ToList());

        /// <summary>
        /// Gets or sets the labels.
        /// </summary>
        /// <value>The labels.</value>
        public Collection<Guid> Labels => new Collection<Guid>(LabelAssociations.Select(o => o.LabelId).ToList());

        /// <summary>
        /// The email address property.
        /// </summary>
        public static readonly PropertyInfo<string> EmailAddressProperty = RegisterProperty<string>(c => c.EmailAddress, MobileStringResources.FriendlyName_EmailAddress);
        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        /// <value>The email address.</value>
        public string EmailAddress
        {
            get => GetProperty(EmailAddressProperty);
            set => SetProperty(EmailAddressProperty, value);
        }

        /// <summary>
        /// The ack type property.
        /// </summary>
        public static readonly PropertyInfo<AckType> AckTypeProperty = RegisterProperty<AckType>(c => c.AckType);
        /// <summary>
        /// Gets or sets the type of the ack.
        /// </summary>
        /// <value>The type of the ack.</value>
        public AckType AckType
        {
            get => GetProperty(AckTypeProperty);
            set => SetProperty(AckTypeProperty, value);
        }

        /// <summary>
        /// The ack option property.
        /// </summary>
        public static readonly PropertyInfo<string> AckOptionProperty = RegisterProperty<string>(c => c.AckOption, StringResources.Label_Password);
        /// <summary>
        /// Gets or sets the ack option.
        /// </summary>
        /// <value>The ack option.</value>
        public string AckOption
        {
            get => GetProperty(AckOptionProperty);
            set => SetProperty(AckOptionProperty, value);
        }

        /// <summary>
        /// The is enable property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsEnableProperty = RegisterProperty<bool>(c => c.IsEnable);
        /// <summary>
        /// Gets or sets a value indicating whether this instance is enable.
        /// </summary>
        /// <value><c>true</c> if this instance is enable; otherwise, <c>false</c>.</value>
        public bool IsEnable
        {
            get => GetProperty(IsEnableProperty);
            set => SetProperty(IsEnableProperty, value);
        }

        /// <summary>
        /// The is newly added flag
        /// If this connection is new then it won't have any labels. So incident open and close with no label should 
        /// still mean that this connection receives notifications.
        /// </summary>
        public static readonly PropertyInfo<bool> IsNewlyAddedProperty = RegisterProperty<bool>(c => c.IsNewlyAdded);
        /// <summary>
        /// Gets or sets a value indicating whether this instance is newly added.
        /// If this connection is new then it won't have any labels. So incident open and close with no label should 
        /// still mean that this connection receives notifications.
        /// </summary>
        /// <value><c>true</c> if this instance is newly added; otherwise, <c>false</c>.</value>
        public bool IsNewlyAdded
        {
            get => GetProperty(IsNewlyAddedProperty);
            set => SetProperty(IsNewlyAddedProperty, value);
        }

        /// <summary>
        /// The chat sound property.
        /// </summary>
        public static readonly PropertyInfo<string> ChatSoundProperty = RegisterProperty<string>(c => c.ChatSound, MobileStringResources.FriendlyName_ChatSound, "default");
        /// <summary>
        /// Gets or sets the chat sound.
        /// </summary>
        /// <value>The chat sound.</value>
        public string ChatSound
        {
            get => GetProperty(ChatSoundProperty);
            set => SetProperty(ChatSoundProperty, value);
        }

        /// <summary>
        /// The alarm sound property.
        /// </summary>
        public static readonly PropertyInfo<string> AlarmSoundProperty = RegisterProperty<string>(c => c.AlarmSound, MobileStringResources.FriendlyName_AlarmSound, "default");
        /// <summary>
        /// Gets or sets the alarm sound.
        /// </summary>
        /// <value>The alarm sound.</value>
        public string AlarmSound
        {
            get => GetProperty(AlarmSoundProperty);
            set => SetProperty(AlarmSoundProperty, value);
        }

        /// <summary>
        /// The report sound property.
        /// </summary>
        public static readonly PropertyInfo<string> ReportSoundProperty = RegisterProperty<string>(c => c.ReportSound, MobileStringResources.FriendlyName_ReportSound, "default");
        /// <summary>
        /// Gets or sets the report sound.
        /// </summary>
        /// <value>The report sound.</value>
        public string ReportSound
        {
            get => GetProperty(ReportSoundProperty);
            set => SetProperty(ReportSoundProperty, value);
        }

        /// <summary>
        /// The do not disturb expiration property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> DoNotDisturbExpirationProperty = RegisterProperty<DateTime>(c => c.DoNotDisturbExpiration, MobileStringResources.FriendlyName_DoNotDisturb, DateTime.Now.AddDays(-1));
        /// <summary>
        /// Gets or sets the do not disturb expiration.
        /// </summary>
        /// <value>The do not disturb expiration.</value>
        public DateTime DoNotDisturbExpiration
        {
            get => GetProperty(DoNotDisturbExpirationProperty);
            set => SetProperty(DoNotDisturbExpirationProperty, value);
        }

        /// <summary>
        /// The demo system property
        /// </summary>
        public static readonly PropertyInfo<bool> DemoSystemProperty = RegisterProperty<bool>(c => c.DemoSystem);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is demo system.
        /// </summary>
        /// <value><c>true</c> if this instance is demo system; otherwise, <c>false</c>.</value>
        public bool DemoSystem
        {
            get => GetProperty(DemoSystemProperty);
            set => SetProperty(DemoSystemProperty, value);
        }

        /// <summary>
        /// The role associations property.
        /// </summary>
        public static readonly PropertyInfo<ConnectionToRoleEditCollection> RoleAssociationsProperty = RegisterProperty<ConnectionToRoleEditCollection>(c => c.RoleAssociations);
        /// <summary>
        /// Gets or sets the role associations.
        /// </summary>
        /// <value>The role associations.</value>
        public ConnectionToRoleEditCollection RoleAssociations
        {
            get => GetProperty(RoleAssociationsProperty);
            private set => SetProperty(RoleAssociationsProperty, value);
        }

        /// <summary>
        /// The label associations property.
        /// </summary>
        public static readonly PropertyInfo<ConnectionToLabelEditCollection> LabelAssociationsProperty = RegisterProperty<ConnectionToLabelEditCollection>(c => c.LabelAssociations);
        /// <summary>
        /// Gets or sets the label associations.
        /// </summary>
        /// <value>The label associations.</value>
        public ConnectionToLabelEditCollection LabelAssociations
        {
            get => GetProperty(LabelAssociationsProperty);
            private set => SetProperty(LabelAssociationsProperty, value);
        }

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Names longer than 64 characters are rejected.
            BusinessRules.AddRule(new MaxLength(NameProperty, 64, MobileStringResources.Error_ConnectionNameMustBeLessThan64Characters));
            BusinessRules.AddRule(new ValidEmailWhenDemoSystem(EmailAddressProperty, DemoSystemProperty));
            // EmailAddress is checked for uniqueness against the ConnectionView records in
            // ConnectionViewCollection, with IdProperty passed alongside.
            BusinessRules.AddRule(new BusinessCore.BusinessRules.RootUniqueString<ConnectionViewCollection, ConnectionView>(EmailAddressProperty, IdProperty,
                MobileStringResources.FriendlyName_EmailAddress, LogType.Error, false));
        }

        /// <summary>
        /// Updates the child associations.
        /// </summary>
        protected override void UpdateChildAssociations()
        {
            // Stamps this connection's Id on every child before the base saves them. After an
            // insert this is the newly assigned Id. The null checks cover a failed association
            // search, which loads a null collection.
            if (RoleAssociations != null)
            {
                foreach (ConnectionToRoleEdit o in RoleAssociations)
                {
                    o.ConnectionId = Id;
                }
            }
            if (LabelAssociations != null)
            {
                foreach (ConnectionToLabelEdit o in LabelAssociations)
                {
                    o.ConnectionId = Id;
                }
            }

            // Must come after the stamping above, or children would be saved with a stale
            // ConnectionId.
            base.UpdateChildAssociations();
        }

        /// <summary>
        /// Internals the make children new.
        /// </summary>
        /// <param name="keepAllPropertyValues"></param>
        protected override void MakeChildrenNew(bool keepAllPropertyValues = false)
        {
            // Children are reset before the base, so the whole graph is new together and keeps or
            // drops property values as keepAllPropertyValues says.
            if (RoleAssociations != null)
            {
                foreach (ConnectionToRoleEdit o in RoleAssociations)
                {
                    o.MakeNew(keepAllPropertyValues);
                }
            }

            if (LabelAssociations != null)
            {
                foreach (ConnectionToLabelEdit o in LabelAssociations)
                {
                    o.MakeNew(keepAllPropertyValues);
                }
            }

            base.MakeChildrenNew(keepAllPropertyValues);
        }
        /// <summary>
        /// Perform the create.
        /// </summary>
        [RunLocal]
        protected override async Task PerformCreate()
        {
            await base.PerformCreate();

            // A new connection starts with empty association lists, so Roles, Labels and the child
            // update loops always have a collection to walk.
            RoleAssociations = DataPortal.CreateChild<ConnectionToRoleEditCollection>();
            LabelAssociations = DataPortal.CreateChild<ConnectionToLabelEditCollection>();

            IsEnable = true;
            IsNewlyAdded = true;
            // DemoSystem comes from the running environment, not from stored data. It is
            // recomputed here, on fetch and on skipped-property load.
            DemoSystem = DemoHelper.IsDemoSystem();
        }



        /// <summary>
        /// Loads the skipped properties.
        /// </summary>
        /// <param name="skipped">The skipped.</param>
        /// <returns>Task.</returns>
        protected override async Task LoadSkippedProperties(System.Collections.Generic.Dictionary<string, object> skipped)
        {
            // Associations are searched by this connection's Id. If the search fails, ValidResult
            // loads a null collection.
            GenericResult<ConnectionToRoleEditCollection> roleAssociationsResult = await ConnectionToRoleEditCollection.Search(Id, Guid.Empty, DalFactoryType);
            LoadProperty(RoleAssociationsProperty, roleAssociationsResult.ValidResult);
            // Removed from skipped so the base call below does not process the property again.
            // Every removal has to happen before base.LoadSkippedProperties.
            skipped?.Remove(RoleAssociationsProperty.Name);

            GenericResult<ConnectionToLabelEditCollection> labelAssociationsResult = await ConnectionToLabelEditCollection.Search(Id, Guid.Empty, DalFactoryType);
            LoadProperty(LabelAssociationsProperty, labelAssociationsResult.ValidResult);
            skipped?.Remove(LabelAssociationsProperty.Name);

            LoadProperty(DemoSystemProperty, DemoHelper.IsDemoSystem());
            skipped?.Remove(DemoSystemProperty.Name);
            await base.LoadSkippedProperties(skipped);
        }

        /// <summary>
        /// Perform the fetch.
        /// </summary>
        /// <param name="id">The id.</param>
        protected override async Task PerformFetch(Guid id)
        {
            await base.PerformFetch(id);
            DemoSystem = DemoHelper.IsDemoSystem();
        }

        /// <summary>
        /// Perform the insert.
        /// </summary>
        protected override async Task PerformInsert()
        {
            await base.PerformInsert();

            // Cloud and dispatcher updates run in the background. The save returns without
            // waiting, and a failure is only logged as a warning.
            Run.Background(() => PerformUpdateCloudUsers(Id));
            Run.Background(NotifyDispatcherConnectionChanged);
        }

        /// <summary>
        /// Perform the update.
        /// </summary>
        protected override async Task PerformUpdate()
        {
            await base.PerformUpdate();

            // Same background notifications as insert. Id is read when the task runs.
            Run.Background(() => PerformUpdateCloudUsers(Id));
            Run.Background(NotifyDispatcherConnectionChanged);
        }

        /// <summary>
        /// Perform the delete.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        protected override async Task PerformDelete(SearchCriteria<ConnectionEdit> criteria)
        {
            Guid connectionId = Id; // Try to cache id
            await base.PerformDelete(criteria);
            // Runs after the delete has completed and after this method has returned, so it uses
            // the cached connectionId. EmailAddress is read from the object when the task runs.
            async Task DeleteCloudUsers()
            {
                GenericResult result = await Invoker<IConfigurationService, ConfigurationServiceClient>.TryInvokeAllAsync(
                    (service) => service.DeleteCloudRouteAsync(connectionId, EmailAddress),
                    new ModuleInformation(ModuleInfo.System, ModuleInfo.ModuleType));
                if (!result.Succeeded)
                {
                    Logger.Log(LogType.Warning, 0, "Unable to inform Mobile runtime that connection {0} is deleted.", EmailAddress);
                }
            }

            // Fire-and-forget. The delete stands even if the cloud route removal fails, and that
            // failure only produces a warning.
            Run.Background(DeleteCloudUsers);
        }


        /// <summary>
        /// Performs the update cloud users.
        /// </summary>
        protected async Task PerformUpdateCloudUsers(Guid connectionId)
        {
            GenericResult result = await Invoker<IConfigurationService, ConfigurationServiceClient>.TryInvokeAllAsync(
                (service) => service.UpdateCloudRouteAsync(connectionId),
                new ModuleInformation(ModuleInfo.System, ModuleInfo.ModuleType));
            if (!result.Succeeded)
            {
                Logger.Log(LogType.Warning, 0, $"Unable to update email {EmailAddress}");
            }
        }
        /// <summary>
        /// Performs the NotifyDispatcherConnectionChanged task.
        /// </summary>
        protected async Task NotifyDispatcherConnectionChanged()
        {
            GenericResult result = await Invoker<IDispatcherConfiguration, DispatcherConfigurationClient>.TryInvokeAllAsync(
                        async (DispatcherConfigurationClient client) =>
                        {
                            // The dispatcher receives the id as a string together with the fixed
                            // Type "Mobile".
                            await client.ConnectionUpdatedAsync(Id.ToString(), Type);
                        }, new ModuleInformation(ModuleInfo.System));
            if (!result.Succeeded)
            {
                Logger.Log(LogType.Warning, 0, string.Format("Unable to inform dispatcher runtime connection changes for connection with id {0} of type {1}: {2}", Id, Type, result.Error));
            }
        }

        /// <summary>
        /// Properties the has changed.
        /// </summary>
        /// <param name="property">The property.</param>
        protected override void PropertyHasChanged(IPropertyInfo property)
        {
            base.PropertyHasChanged(property);
            // ConnectionString and Acknowledgeable are computed from other properties, so their
            // change notifications are raised by hand when the backing property changes.
            if (property == EmailAddressProperty)
            {
                OnPropertyChanged("ConnectionString");
            }
            else if (property == AckTypeProperty)
            {
                OnPropertyChanged("Acknowledgeable");
            }
        }
    }
}
