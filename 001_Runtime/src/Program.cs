/*
 * Process entry point. It records the module identity in ModuleState, sets the resource culture
 * and uses Windows principals for the app domain. It then runs either as a Windows service or,
 * when the first argument is "debug", as a console host that can be restarted from the keyboard.
 */
using System;
using System.Security.Principal;
using System.ServiceProcess;
using TELTATRA.BusinessCore.Enumerations;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.ServiceBases;
using TELTATRA.Dispatcher.Business.Resources;
using ModuleInfo = TELTATRA.Dispatcher.Business.ModuleInfo;

namespace TELTATRA.Dispatcher.Runtime
{
    internal static class Program
    {
        #region Local Services Control

        /// <summary>
        /// The console path uses this single host for every start and stop across restarts.
        /// </summary>
        private static DispatcherModuleRuntimeHost _host = new DispatcherModuleRuntimeHost();

        static void Main(string[] args)
        {
            ModuleState.Initialize(new ModuleInformation(ModuleInfo.System, ModuleInfo.ModuleType, ModuleInfo.PeerGroup, ModuleInfo.ModuleFriendlyName)
            {
                ModuleGroupType = ModuleInfo.ModuleGroupType
            });
            DispatcherStringResources.Culture = CultureManager.CultureInfo;
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            // Any casing of "debug" as the first argument selects console mode; no arguments or
            // anything else runs the Windows service.
            var runAsDebug = args.Length > 0 && args[0].Equals("debug", StringComparison.OrdinalIgnoreCase);
            if (runAsDebug)
            {
                // Each pass starts the host, then PromptForRestart stops it and decides whether to
                // start it again.
                do
                {
                    _host.Start();
                } while (PromptForRestart());
            }
            else
                ServiceBase.Run(new DispatcherRuntimeService());
        }

        /// <summary>
        /// F5 is ignored and prompts again through recursion. Escape restarts, and any other key
        /// quits. The host is stopped in both of those cases before returning.
        /// </summary>
        private static bool PromptForRestart()
        {
            Console.WriteLine("Press ESC to Restart or Any other key to Quit:");
            var key = Console.ReadKey(intercept: true).Key;
            if (key == ConsoleKey.F5)
            {
                return PromptForRestart();
            }

            bool restart = key == ConsoleKey.Escape;
            Console.WriteLine();
            Console.WriteLine(restart ? "Restarting..." : "Stopping...");
            _host.Stop();
            return restart;
        }

        #endregion
    }
}
