using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TELTATRA.BusinessCore.Helpers
{
    /// <summary>
    /// The user-interface culture: the one of the program-data language file, among the languages this installation has.
    /// </summary>
    public static class CultureManager
    {
        /// <summary>
        /// The culture of the program-data language file (see <see cref="CultureManagerProgramData"/>), else en-US.
        /// </summary>
        public static CultureInfo CultureInfo => CultureManagerProgramData.CultureInfo;

        /// <summary>
        /// The user-interface languages this installation has: en-US and each culture with a satellite resource folder beside the program.
        /// </summary>
        public static List<string> GetSystemUiLanguageCodes()
        {
            // en-US is always first and needs no resource folder.
            var codes = new List<string> { "en-US" };
            foreach (var directory in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory))
            {
                var name = Path.GetFileName(directory);
                // A direct subfolder counts only if it holds a *.resources.dll and its name is a
                // known culture name, case ignored, e.g. a "de-DE" folder with a satellite
                // assembly.
                if (Directory.GetFiles(directory, "*.resources.dll").Any() &&
                    CultureInfo.GetCultures(CultureTypes.AllCultures).Any(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
                    codes.Add(name);
            }
            return codes;
        }
    }
}
