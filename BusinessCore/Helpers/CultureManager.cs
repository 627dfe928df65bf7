using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TELTATRA.BusinessCore.Helpers
{
    /// <summary>
    /// The user-interface languages this installation has: en-US and each culture with a satellite resource folder beside the program.
    /// </summary>
    public static class CultureManager
    {
        public static List<string> GetSystemUiLanguageCodes()
        {
            var codes = new List<string> { "en-US" };
            foreach (var directory in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory))
            {
                var name = Path.GetFileName(directory);
                if (Directory.GetFiles(directory, "*.resources.dll").Any() &&
                    CultureInfo.GetCultures(CultureTypes.AllCultures).Any(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
                    codes.Add(name);
            }
            return codes;
        }
    }
}
