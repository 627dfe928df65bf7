/*
 * Holds whether the Dispatcher runs in active or standby mode, backed by the IsActive app setting,
 * and raises events when that mode changes or a reset is requested. The value is read from
 * configuration once and cached under a lock; writing it saves the executable's config file,
 * refreshes appSettings, updates the cache and then raises StandbyStateChange with the new value.
 * A single shared instance is exposed through Singleton.
 */
using TELTATRA.BusinessCore.Helpers;
using System;
using System.Configuration;
using System.Globalization;

namespace TELTATRA.Dispatcher.Runtime.Helpers
{
    /// <summary>
    /// Encapsulates global management of the current state, and transitions between state, of the Dispatcher.
    /// </summary>
    public class StandbyStateManager : IStandbyStateManager
    {
        #region Public Events

        /// <summary>
        /// Occurs when the Dispatcher changes from active to standby state.
        /// </summary>
        public event EventHandler<bool> StandbyStateChange;

        /// <summary>
        /// Occurs when a Reset is requested, typically by standby/active Dispatcher.
        /// </summary>
        public event EventHandler ResetRequested;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initiate a Reset, typically called when the standby/active Dispatcher is configured.
        /// </summary>
        public void Reset()
        {
            // The null-conditional call makes a reset with no subscribers a no-op.
            ResetRequested?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Singleton

        private static readonly StandbyStateManager _instance = new StandbyStateManager();

        public static StandbyStateManager Singleton
        {
            get { return _instance; }
        }

        private StandbyStateManager()
        {
        }
        #endregion

        #region Public Properties

        private readonly object _lock = new object();

        private bool? _isActive;
        public bool IsActive
        {
            get
            {
                lock (_lock)
                {
                    // Cached after the first successful read, so config edits made outside the
                    // setter are not seen afterwards.
                    if (_isActive.HasValue) return _isActive.Value;
                    try
                    {
                        // A missing setting counts as active; a value Convert.ToBoolean cannot
                        // parse throws and lands in the catch.
                        _isActive = Convert.ToBoolean(ConfigurationManager.AppSettings["IsActive"] ?? bool.TrueString);
                        return _isActive.Value;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, BusinessCore.Enumerations.ErrorCategory.ApplicationError, "Unable to read configuration settings to determine active or standby mode. Assuming active mode.");
                        // The failed read is not cached, so the next read tries the configuration
                        // again.
                        return true;
                    }
                }
            }
            set
            {
                // Compares against the cached value outside the lock; before the first read
                // _isActive is null, so any assignment then writes.
                if (value == _isActive) return;
                try
                {
                    lock (_lock)
                    {
                        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                        if (config.AppSettings.Settings["IsActive"] == null)
                            config.AppSettings.Settings.Add("IsActive", value.ToString(CultureInfo.InvariantCulture));
                        else
                            config.AppSettings.Settings["IsActive"].Value = value.ToString(CultureInfo.InvariantCulture);
                        config.Save(ConfigurationSaveMode.Modified);
                        // Refreshing appSettings makes ConfigurationManager.AppSettings reflect
                        // the saved file on later reads.
                        ConfigurationManager.RefreshSection("appSettings");
                        _isActive = value;
                        // Raised while the lock is held; Monitor locks are reentrant, so a handler
                        // reading IsActive on this thread gets the new value.
                        OnStandbyStateChange();
                        Logger.Log(BusinessCore.Enumerations.LogType.Information, BusinessCore.Enumerations.LogCategory.EventMessage, value ? "Dispatcher transitioned to active state."
                        : "Dispatcher transitioned to standby state.");
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, BusinessCore.Enumerations.ErrorCategory.ApplicationError, "Unable to write standby/active mode to configuration settings.");
                    // An exception from saving leaves the cached value unchanged; one from a
                    // StandbyStateChange handler arrives after it was updated.
                    throw;
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Invokes the StandbyStateChange event.
        /// </summary>
        protected virtual void OnStandbyStateChange()
        {
            StandbyStateChange?.Invoke(this, IsActive);
        }

        #endregion
    }
}
