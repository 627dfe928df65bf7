/*
 * Tests GatewayEdit. A save keeps the password encrypted in the data file, and each save sends the
 * MobileConfigurationService the old and new names. The tests also check credentials through
 * TestGatewayCommand and cover the validation rules, including the hostname rule that depends on
 * the hub flag. NewGateway returns an unsaved gateway that breaks no rule, so each rule test
 * changes one property from a valid start.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Data;
using StandIns = TELTATRA.Modules.StandIns;
using TELTATRA.Notifier.Mobile.Business.Commands;
using TELTATRA.Notifier.Mobile.Business.Gateway;
using TELTATRA.Notifier.Mobile.Business.Resources;
using Xunit;

namespace TELTATRA.Notifier.Mobile.Business.Tests
{
    public class GatewayEditTests
    {
        /// <summary>
        /// This is a valid baseline: the name, username and password are all set.
        /// </summary>
        private static async Task<GatewayEdit> NewGateway()
        {
            var gateway = (await GatewayEdit.FetchAsync(Guid.NewGuid())).Result;
            gateway.Name = "Plant A";
            gateway.Username = "operator@example.com";
            gateway.Password = "s3cret";
            return gateway;
        }

        [Fact]
        public async Task SavedGatewayKeepsItsPasswordEncryptedInTheDataFile()
        {
            // Deleting the data file first means the text read back holds only what these saves
            // write.
            File.Delete(DataStore.Singleton.FilePath);
            var gateway = await NewGateway();
            Assert.True(gateway.IsNew && gateway.IsSavable);

            // SaveAsync returns the saved object, which is used from here on.
            gateway = await gateway.SaveAsync();

            // The object keeps the plain password; only the file holds another form of it, and a
            // fetch restores the plain text.
            Assert.Equal("s3cret", gateway.Password);
            var stored = File.ReadAllText(DataStore.Singleton.FilePath);
            Assert.Contains("Plant A", stored);
            Assert.DoesNotContain("s3cret", stored);
            var fetched = (await GatewayEdit.FetchAsync(gateway.Id)).Result;
            Assert.False(fetched.IsNew);
            Assert.Equal("Plant A", fetched.Name);
            Assert.Equal("s3cret", fetched.Password);
        }

        [Fact]
        public async Task RenamedGatewayIsToldToTheMobileModuleWithItsOldName()
        {
            using (Services.Host<StandIns.MobileConfigurationService>())
            {
                // The second gateway is renamed only after a fresh fetch, so its old name in the
                // notice must come from what was stored.
                var second = await NewGateway();
                second.Name = "Plant C";
                await second.SaveAsync();
                // A new gateway's notice has an empty old name.
                var gateway = await (await NewGateway()).SaveAsync();
                gateway.Name = "Plant B";
                gateway = await gateway.SaveAsync();
                await GatewayEdit.FetchAsync(gateway.Id);
                second = (await GatewayEdit.FetchAsync(second.Id)).Result;
                second.Name = "Plant D";
                await second.SaveAsync();

                var records = StandIns.MobileConfigurationService.Records;
                // Three notices are expected: the creation, the rename of the saved gateway and
                // the rename of the refetched one. The wait is needed because the notices are sent
                // in the background.
                Assert.True(await Services.Eventually(() => records.Contains("UpdateGateway '' -> 'Plant A'") && records.Contains("UpdateGateway 'Plant A' -> 'Plant B'") &&
                                                            records.Contains("UpdateGateway 'Plant C' -> 'Plant D'")));
                var view = (await GatewayView.FetchAsync(gateway.Id)).Result;
                // The view also returns the password in plain text.
                Assert.Equal(("Plant B", "s3cret"), (view.Name, view.Password));
                Assert.Contains((await GatewayViewCollection.FetchAllAsync()).Result, g => g.Id == gateway.Id);
            }
        }

        /// <summary>
        /// The hosted service accepts one password and refuses any other with a reason naming the
        /// user.
        /// </summary>
        [Theory]
        [InlineData("s3cret", true, "The connection test was successful.")]
        [InlineData("wrong", false, "The user name or password of ops@example.com is not valid.")]
        public async Task GatewayCredentialsAreTestedByTheMobileModule(string password, bool accepted, string reason)
        {
            using (Services.Host<StandIns.MobileConfigurationService>())
            {
                var test = await TestGatewayCommand.ExecuteAsync("ops@example.com", password, false, null, 0);

                // A refusal still counts as success for the command; the outcome and its reason
                // are in Result.
                Assert.True(test.Succeeded, test.Error);
                Assert.Equal((accepted, reason), (test.Result.Result, test.Result.Reason));
            }
        }

        /// <summary>
        /// Each row sets one property by reflection. A numeric string becomes a name of that many
        /// characters, so a 64-character name passes and a 65-character one breaks the length rule.
        /// </summary>
        [Theory]
        [InlineData(nameof(GatewayEdit.Name), "", "Site name is required.")]
        [InlineData(nameof(GatewayEdit.Name), "64", null)]
        [InlineData(nameof(GatewayEdit.Name), "65", "The site name must be less than 64 characters.")]
        [InlineData(nameof(GatewayEdit.Password), "", "Password is required.")]
        [InlineData(nameof(GatewayEdit.MobileHubPort), 65535, null)]
        [InlineData(nameof(GatewayEdit.MobileHubPort), 65536, "MobileHubPort can not exceed 65535.")]
        [InlineData(nameof(GatewayEdit.MobileHubPort), -1, "MobileHubPort can not be less than 0.")]
        [InlineData(nameof(GatewayEdit.IsMobileHubEnable), true, "The hostname is required when the Mobile hub is enabled.")]
        [InlineData(nameof(GatewayEdit.Username), "operator", "The e-mail address is not valid.")]
        [InlineData(nameof(GatewayEdit.Username), "demo@teltatra.io", "Demo e-mail addresses can only be used on a demo system.")]
        public async Task RulesBreakOnTheValuesTheyForbid(string property, object value, string broken)
        {
            var gateway = await NewGateway();
            // Empty or non-numeric strings stay as they are, and integer values are not strings,
            // so only the name-length rows are expanded.
            if (value is string text && int.TryParse(text, out var length))
                value = new string('x', length);

            // The test relies on setting a property to run that property's rules, with no
            // CheckAllRules call.
            typeof(GatewayEdit).GetProperty(property).SetValue(gateway, value);

            var descriptions = gateway.BrokenRulesCollection.Select(b => b.Description).ToList();
            // Contains rather than Equal lets a row break other rules too; for example, enabling
            // the hub also leaves the hostname empty.
            if (broken == null)
                Assert.Empty(descriptions);
            else
                Assert.Contains(broken, descriptions);
            // IsSavable is false exactly when some rule is broken.
            Assert.Equal(broken == null, gateway.IsSavable);
        }

        [Fact]
        public async Task HostnameIsRequiredOnlyWhileTheHubIsEnabled()
        {
            var gateway = await NewGateway();
            gateway.IsMobileHubEnable = true;
            gateway.Hostname = "hub.example.com";
            Assert.True(gateway.IsSavable);

            gateway.Hostname = "";
            // Hostname is checked again when IsMobileHubEnable changes, so turning the hub off
            // clears the broken rule without touching the hostname.
            Assert.Equal(MobileStringResources.Error_HostnameRequired, gateway.BrokenRulesCollection.Single().Description);

            gateway.IsMobileHubEnable = false;
            Assert.Empty(gateway.BrokenRulesCollection);
        }
    }
}
