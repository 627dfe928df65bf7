/*
 * Periodically purges expired events from the dispatcher log database. One shared instance owns a
 * single timer. Start reads the purge period, defaulting to 24 hours, and replaces any running
 * timer. Each tick reads the maximum event age, defaulting to 180 days, calls
 * DispatcherLogger.PurgeLogDb and logs the outcome. Stop and Dispose release the timer.
 */
using System;
using System.Configuration;
using System.Threading;
using TELTATRA.Dispatcher.Log;
using TELTATRA.BusinessCore.Helpers;

namespace TELTATRA.Dispatcher.Runtime
{
    internal class DbPruner : IDisposable
    {
        private Timer _timer;
        /// <summary>
        /// Runs on a timer thread-pool thread and reads DbPurgeMaxAge on every tick rather than
        /// once at Start.
        /// </summary>
        private static void TimerTick(object state)
        {
            int maxAgeDays;

            try
            {
                // A missing key gives int.Parse a null argument and a non-numeric value fails to
                // parse; both are caught and fall back to 180 days.
                maxAgeDays = int.Parse(ConfigurationManager.AppSettings["DbPurgeMaxAge"]);
            }
            catch (Exception exception)
            {
                maxAgeDays = 180;
                Logger.LogException(exception, ConfigurationKeys.System, $"An error was encountered while reading the DbPurgeMaxAge configuration setting. The default value of {maxAgeDays} days will be used.");
            }

            // A return value of 0 is treated as success; any other value is logged as a warning.
            if (DispatcherLogger.PurgeLogDb(maxAgeDays) == 0)
                Logger.Log(LogType.Information, ConfigurationKeys.System, "Dispatcher database successfully purged of expired events.");
            else
                Logger.Log(LogType.Warning, ConfigurationKeys.System, "Error: There was a problem purging the database.");
        }

        private static readonly DbPruner _instance = new DbPruner();
        public static DbPruner Singleton => _instance;

        private DbPruner()
        {
        }

        public void Start()
        {
            // Start may be called repeatedly; the old timer is halted and disposed first, so only
            // one timer ever fires ticks.
            if (_timer != null)
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _timer.Dispose();
                _timer = null;
            }

            TimeSpan purgePeriod;

            try
            {
                purgePeriod = TimeSpan.FromHours(int.Parse(ConfigurationManager.AppSettings["DbPurgePeriodHours"]));
            }
            catch (Exception ex)
            {
                purgePeriod = TimeSpan.FromHours(24);
                Logger.LogException(ex, ConfigurationKeys.System, $"An error was encountered while reading the DbPurgePeriodHours setting. The default value of {purgePeriod} will be used.");
            }

            // The due time equals the period, so the first purge runs one period after Start, not
            // at once; with the 24-hour default, the first purge comes a day after start-up.
            _timer = new Timer(TimerTick, null, purgePeriod, purgePeriod);
        }

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _timer.Dispose();
                _timer = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}
