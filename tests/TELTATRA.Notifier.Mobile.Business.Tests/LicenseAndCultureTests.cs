/*
 * Tests licence refusal through a hosted LicenseService and the choice of culture from a language
 * file under the common application data folder. The licence test stores one Mobile connection so
 * that the configured count exceeds a limit of zero. The culture test builds a satellite folder
 * for fr-FR, writes or saves the language file, reads the culture, and then removes what it
 * created.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Helpers;
using StandIns = TELTATRA.Modules.StandIns;
using TELTATRA.Notifier.Mobile.Business.Licensing;
using Xunit;

namespace TELTATRA.Notifier.Mobile.Business.Tests
{
    public class LicenseAndCultureTests
    {
        [Fact]
        public async Task RefusedLicenceAllowsNoConnectionsAndNoRedundancy()
        {
            // The total in the data file depends on earlier tests, so the message below is checked
            // only at its start and end.
            Services.Store(new ConnectionDto { Name = "Frank", EmailAddress = $"frank.{Guid.NewGuid():N}@example.com", Type = "Mobile" });
            using (Services.Host<StandIns.LicenseService>())
            {
                var license = (await LicenseView.FetchAsync()).Result;

                // The connection limit is unsigned, hence 0u.
                Assert.Equal((false, 0u), (license.IsLicensed, license.ConnectionLimit));
                Assert.Equal($"No licence is installed for Mobile on {Environment.MachineName}.", License.Instance.RefusalReason);
                Assert.Contains(license.LicenseMessages, m => m.StartsWith("Connection limit: ") && m.EndsWith(" Mobile connection objects are configured; the licence allows 0."));
                Assert.Contains("Mobile: 2 instances are configured in peer group Mobile; redundancy is not licensed.", license.LicenseMessages);
            }
        }

        /// <summary>
        /// fr-FR, whether written directly or saved through CultureManagerProgramData, is returned
        /// because its satellite folder exists. An unknown culture or a missing file gives en-US.
        /// </summary>
        [Theory]
        [InlineData("fr-FR", "fr-FR", false)]
        [InlineData("fr-FR", "fr-FR", true)]
        [InlineData("xx-XX", "en-US", false)]
        [InlineData(null, "en-US", false)]
        public async Task LanguageFileGivesTheCultureWhenTheInstallationHasIt(string language, string culture, bool saved)
        {
            var folder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WIN-911 Software"));
            // This is recorded so that cleanup removes the folder only if this test created it.
            var existed = folder.Exists;
            var file = Path.Combine(folder.FullName, "Localization", "Language.txt");
            var satellite = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fr-FR"));
            // An empty file at the satellite path is enough for fr-FR to be found; the French
            // cases depend on it.
            File.WriteAllText(Path.Combine(satellite.FullName, "TELTATRA.Notifier.Mobile.Business.resources.dll"), "");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (saved)
                CultureManagerProgramData.SaveCultureToProgramData(language);
            else if (language != null)
                File.WriteAllText(file, language);
            try
            {
                // The wait's result is not asserted; it gives a save up to five seconds to reach
                // the file, and when nothing is saved the condition holds at once.
                await Services.Eventually(() => !saved || File.Exists(file) && File.ReadAllText(file) == language);
                Assert.Equal(culture, CultureManagerProgramData.GetCultureFromProgramData());
            }
            finally
            {
                File.Delete(file);
                // Recursive delete, and only when the folder did not exist before the test.
                if (!existed)
                    folder.Delete(true);
                satellite.Delete(true);
            }
        }
    }
}
