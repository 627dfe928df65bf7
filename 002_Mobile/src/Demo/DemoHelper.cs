/*
 * Decides whether demo accounts are allowed by reading the AllowDemoAccounts app setting, first
 * from the web configuration and then from the application configuration, and logs which way it
 * decided.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Web.Configuration;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.Resources;

namespace TELTATRA.Notifier.Mobile.Business.Demo
{
    public static class DemoHelper
    {
        public static bool IsDemoSystem()
        {
            try
            {
                // The value is lowered before an ordinal compare, so any casing of true turns demo
                // mode on; a missing key or any other value falls through.
                if (WebConfigurationManager.AppSettings.Count > 0)
                {
                    var demo = WebConfigurationManager.AppSettings.Get("AllowDemoAccounts");
                    if (demo != null && demo.ToLower(CultureInfo.CurrentCulture).Equals("true", StringComparison.Ordinal))
                    {
                        Logger.Log(LogType.Debug, 0, "Demo System Enabled");
                        return true;
                    }
                }

                // Checked only when the web configuration did not already enable demo mode.
                if (ConfigurationManager.AppSettings.Count > 0)
                {
                    var demo = ConfigurationManager.AppSettings.Get("AllowDemoAccounts");
                    if (demo != null && demo.ToLower(CultureInfo.CurrentCulture).Equals("true", StringComparison.Ordinal))
                    {
                        Logger.Log(LogType.Debug, 0, "Demo System Enabled");
                        return true;
                    }
                }

                Logger.Log(LogType.Debug, 0, "Demo System Disabled");
                return false;
                
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }
        }
    }
}
