/*
 * Stores a culture code such as "en-US" in a shared Language.txt file under the machine-wide
 * application data folder, and reads it back. Every read goes through the async lookup, which
 * retries on I/O errors and falls back to "en-US" when the file is missing, empty, or holds a code
 * not in the list from CultureManager.GetSystemUiLanguageCodes. The synchronous property and
 * method block until that lookup finishes. Saving overwrites the file only if the Localization
 * folder already exists and a one-byte lock can be taken.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Extensions;

namespace TELTATRA.BusinessCore.Helpers
{
    public static class CultureManagerProgramData
    {
        private static readonly string Win911ProgramData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WIN-911 Software");
        private static readonly string Win911LocalizationPath = Path.Combine(Win911ProgramData, "Localization");
        private static readonly string Win911LanguageFile = "Language.txt";
        private static readonly string Win911LanguagePath = Path.Combine(Win911LocalizationPath, Win911LanguageFile);

        #region Properties

        /// <summary>
        /// Fetched again on every access; the lookup below uses it to check the code read from the
        /// file.
        /// </summary>
        public static List<string> Cultures => CultureManager.GetSystemUiLanguageCodes();

        public static System.Globalization.CultureInfo CultureInfo => new System.Globalization.CultureInfo(GetCultureFromProgramData());
        /// <summary>
        /// Runs the lookup on a thread-pool task and blocks for the result, so its awaits do not
        /// resume on the caller's synchronization context.
        /// </summary>
        public static System.Globalization.CultureInfo CultureInfoAwaited => new System.Globalization.CultureInfo(Task.Run(async () => await GetCultureFromProgramDataAsync()).GetAwaiter().GetResult());

        #endregion

        /// <summary>
        /// Performs a synchronous lookup of the culture info from the centralized location
        /// </summary>
        public static string GetCultureFromProgramData()
        {
            return GetCultureFromProgramDataAsync().RunSync();
        }

        /// <summary>
        /// Performs an asynchronous lookup of the culture info from the centralized location
        /// </summary>
        public static async Task<string> GetCultureFromProgramDataAsync()
        {
            var cultureCode = string.Empty;

            try
            {
                if (File.Exists(Win911LanguagePath))
                {
                    try
                    {
                        cultureCode = ReadLanguageFromFile();
                    }
                    catch (IOException e)
                    {
                        // Reached only when the first read throws. Each pass logs the first
                        // exception's message, waits 200 ms and reads again. The counter is raised
                        // before the check, so the loop stops after at most six retries (about 1.2
                        // s): a blank result at count 6 fails 6 <= 5.
                        var currentAttempt = 0;
                        do
                        {
                            try
                            {
                                currentAttempt++;
                                // If we have an IO exception, wait 200 milliseconds
                                Logger.Log(LogType.Warn, e.Message);
                                await Task.Delay(200);
                                // and retry.
                                cultureCode = ReadLanguageFromFile();
                            }
                            catch (IOException ex)
                            {
                                Logger.LogException(ex, innerMsg: "Unable to read from " + Win911LanguagePath);
                            }
                        } while (string.IsNullOrWhiteSpace(cultureCode) && currentAttempt <= 5);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            // The match ignores case, so "EN-us" is accepted and returned as written. Text with a
            // trailing newline or spaces, such as "en-US\n", matches nothing and falls back to
            // "en-US".
            if (string.IsNullOrWhiteSpace(cultureCode) || !Cultures.Any(c => c.Equals(cultureCode, StringComparison.OrdinalIgnoreCase)))
            {
                Logger.Log(LogType.Info, $"{Win911LanguageFile} does not exist, is empty, or has an unsupported culture code. Defaulting to 'en-US'");
                cultureCode = "en-US";
            }
            return cultureCode;
        }

        private static string ReadLanguageFromFile()
        {
            string cultureCode;
            // FileShare.ReadWrite lets the read proceed while a writer has the file open. The
            // whole file is read in one call and decoded as UTF-8.
            using (var fs = File.Open(Win911LanguagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var bytes = new byte[fs.Length];
                fs.Read(bytes, 0, (int)fs.Length);
                cultureCode = Encoding.UTF8.GetString(bytes);
            }
            return cultureCode;
        }

        /// <summary>
        /// Saves the language to the data store. Can be read by <see cref="GetCultureFromProgramData"/> and <see cref="GetCultureFromProgramDataAsync"/>.
        /// </summary>
        /// <remarks>While this method uses async-await, it does not return a task and should NOT be called within an async method.</remarks>
        public static async void SaveCultureToProgramData(string cultureCode)
        {
            // The folder is never created here, so if it is missing the save only logs an error
            // and writes nothing.
            if (Directory.Exists(Win911LocalizationPath))
            {
                var bytes = Encoding.UTF8.GetBytes(cultureCode);
                try
                {
                    // OpenOrCreate keeps the old contents until the truncation below, so a skipped
                    // save leaves the previous code in place.
                    using (var fs = File.Open(Win911LanguagePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                    {
                        try
                        {
                            // Only the first byte is locked, as a marker between writers. If
                            // another writer holds it, this save is skipped instead of waiting.
                            fs.Lock(0, 1);
                        }
                        catch (IOException)
                        {
                            Logger.Log(LogType.Warn, msg: "Unable to write to " + Win911LanguagePath + " due to file Lock. Skipping write to file.");
                            return;
                        }

                        try
                        {
                            fs.SetLength(0); // emptied only once the lock is held
                            await fs.WriteAsync(bytes, 0, bytes.Length);
                        }
                        catch (Exception e)
                        {
                            Logger.LogException(e, innerMsg: "Unable to write to " + Win911LanguagePath);
                        }
                    }
                }
                catch (IOException e)
                {
                    Logger.Log(LogType.Warn, msg: $"Unable to write to {Win911LanguagePath}. Skipping write to file. \n{e}");
                }
                catch (Exception e)
                {
                    Logger.LogException(e, innerMsg: "Unable to write to " + Win911LanguagePath);
                }
            }
            else
            {
                Logger.Log(LogType.Error, $"{Win911LanguagePath} does not exist. Unable to save language selection.");
            }
        }
    }
}
