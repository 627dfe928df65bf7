/*
 * Tests ConnectionEdit against the shared data file, the hosted MobileConfigurationService and
 * DispatcherConfiguration. The tests cover the defaults of a new connection, saving with role and
 * label associations, and the background notices that a save or delete sends. They also check that
 * the e-mail address is unique whatever its case, that Acknowledgeable is stored as an AckType,
 * and that the demo-address rule is read from configuration. NewConnection supplies a valid,
 * unsaved connection that each test then changes, saves or checks.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Dispatcher.Runtime;
using TELTATRA.Dispatcher.Runtime.Helpers;
using StandIns = TELTATRA.Modules.StandIns;
using TELTATRA.Notifier.Mobile.Business.AssociationObjects;
using TELTATRA.Notifier.Mobile.Business.Connection;
using TELTATRA.Notifier.Mobile.Business.Enumerations;
using TELTATRA.Notifier.Mobile.Business.Resources;
using Xunit;

namespace TELTATRA.Notifier.Mobile.Business.Tests
{
    public class ConnectionEditTests
    {
        /// <summary>
        /// Fetching an id that nothing stores yields a new connection, which is why IsNewlyAdded is
        /// true on it. The default address embeds a GUID so that it does not break the uniqueness
        /// rule in the shared data file.
        /// </summary>
        private static async Task<ConnectionEdit> NewConnection(string emailAddress = null)
        {
            var connection = (await ConnectionEdit.FetchAsync(Guid.NewGuid())).Result;
            connection.Name = "Carol";
            connection.EmailAddress = emailAddress ?? $"carol.{Guid.NewGuid():N}@example.com";
            return connection;
        }

        [Fact]
        public async Task SavedConnectionKeepsItsRoleAndLabelIsSeenByTheDispatcherAndIsDeleted()
        {
            // The role and label ids are not stored anywhere else, yet the save still keeps the
            // associations and the fetch reads them back.
            Guid contact = Guid.NewGuid(), role = Guid.NewGuid(), label = Guid.NewGuid();
            using (Services.Host<StandIns.MobileConfigurationService>())
            using (Services.Host<DispatcherConfiguration>())
            {
                var connection = await NewConnection();
                // These are the defaults of a new connection: enabled, newly added, AckType.None
                // and the ScheduleAlways schedule.
                Assert.Equal((true, true, AckType.None, Win911Defaults.ScheduleAlways), (connection.IsEnable, connection.IsNewlyAdded, connection.AckType, connection.Schedule));
                connection.ContactId = contact;
                connection.RoleAssociations.Add(new ConnectionToRoleEdit { ConnectionId = connection.Id, RoleId = role });
                connection.LabelAssociations.Add(new ConnectionToLabelEdit { ConnectionId = connection.Id, LabelId = label });
                // The save tells the dispatcher and the configuration service in the background,
                // so the checks below wait with Eventually.
                await connection.SaveAsync();

                Assert.True(await Services.Eventually(() => ConnectionProvider.Singleton.GetConnectionInfo(connection.Id, "Mobile")?.ConnectionName == "Carol"));
                Assert.True(await Services.Eventually(() => StandIns.MobileConfigurationService.Records.Contains($"UpdateCloudRoute {connection.Id}")));
                var fetched = (await ConnectionEdit.FetchAsync(connection.Id)).Result;
                Assert.Equal(new[] { role }, fetched.Roles);
                Assert.Equal(new[] { label }, fetched.Labels);
                // Single fails if the contact search finds no connection or more than one.
                Assert.Equal(connection.Id, (await ConnectionEditCollection.SearchAsync(contact)).Result.Single().Id);

                // Delete only marks the object; the following SaveAsync removes it and sends the
                // DeleteCloudRoute notice, which carries the id and the address.
                fetched.Delete();
                await fetched.SaveAsync();

                Assert.True(await Services.Eventually(() => StandIns.MobileConfigurationService.Records.Contains($"DeleteCloudRoute {connection.Id} {connection.EmailAddress}")));
                Assert.DoesNotContain((await ConnectionViewCollection.FetchAllAsync()).Result, c => c.Id == connection.Id);
                // The connection's role associations go with it.
                Assert.Empty((await ConnectionToRoleEditCollection.Search(connection.Id, Guid.Empty)).Result);
            }
        }

        /// <summary>
        /// There are three cases. The stored connection checked against its own address breaks
        /// nothing. A new connection with the same address breaks the rule, and so does one with
        /// the address in upper case.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public async Task EmailAddressIsUniqueAmongTheConnectionsWhateverItsCase(bool otherConnection, bool upperCase)
        {
            var stored = Services.Store(new ConnectionDto { Name = "Erin", EmailAddress = $"erin.{Guid.NewGuid():N}@example.com", Type = "Mobile" });
            var emailAddress = upperCase ? stored.EmailAddress.ToUpperInvariant() : stored.EmailAddress;

            var connection = otherConnection ? await NewConnection(emailAddress) : (await ConnectionEdit.FetchAsync(stored.Id)).Result;
            // CheckAllRules runs every rule, so BrokenRulesCollection is current before it is
            // read.
            connection.CheckAllRules();

            var broken = connection.BrokenRulesCollection.Select(b => b.Description);
            // The message repeats the address as it was typed, upper case included.
            Assert.Equal(otherConnection ? new[] { $"E-mail address '{emailAddress}' is already in use." } : new string[0], broken);
        }

        /// <summary>
        /// True maps to AckType.CloseOut and false to AckType.None; a fetch turns the stored value
        /// back into the original flag.
        /// </summary>
        [Theory]
        [InlineData(true, AckType.CloseOut)]
        [InlineData(false, AckType.None)]
        public async Task AcknowledgeableIsKeptAsTheAckType(bool acknowledgeable, AckType ackType)
        {
            var connection = await NewConnection();
            connection.Acknowledgeable = acknowledgeable;
            await connection.SaveAsync();

            // This reads the raw record from the DataStore to see the stored integer, bypassing
            // the business object.
            Assert.Equal((int)ackType, ((ConnectionDto)DataStore.Singleton.Fetch(typeof(ConnectionDto), connection.Id)).AckType);
            Assert.Equal(acknowledgeable, (await ConnectionEdit.FetchAsync(connection.Id)).Result.Acknowledgeable);
        }

        [Theory]
        [InlineData(true, null)]
        [InlineData(false, "Demo e-mail addresses can only be used on a demo system.")]
        public void DemoAddressesAreForDemoSystemsOnly(bool allowDemoAccounts, string broken)
        {
            // The setting is read from the configuration file, which Mono reads once: the connection is made in a domain of its own.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"demo-{allowDemoAccounts}.config");
            // The new domain's configuration file replaces the host's own, so it must also name
            // the data file beside the demo flag.
            File.WriteAllText(file, $"<configuration><appSettings><add key='DataFile' value='mobile-tests.xml' /><add key='AllowDemoAccounts' value='{allowDemoAccounts}' /></appSettings></configuration>");
            // (Not unloaded: Mono's unload of a domain can crash the test host.)
            var domain = AppDomain.CreateDomain(file, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            try
            {
                // DemoSystem derives from MarshalByRefObject, so BrokenRuleOf runs inside the new
                // domain and only the returned string crosses back.
                var system = (DemoSystem)domain.CreateInstanceAndUnwrap(typeof(DemoSystem).Assembly.FullName, typeof(DemoSystem).FullName);

                Assert.Equal(broken, system.BrokenRuleOf("demo@teltatra.io"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        public class DemoSystem : MarshalByRefObject
        {
            /// <summary>
            /// This blocks on Result because the cross-domain call is synchronous. SingleOrDefault
            /// gives null when no rule is broken and throws when more than one is.
            /// </summary>
            public string BrokenRuleOf(string emailAddress) => NewConnection(emailAddress).Result.BrokenRulesCollection.SingleOrDefault()?.Description;
        }
    }
}
