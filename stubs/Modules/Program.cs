// Stand-in modules (stubs/Modules): hosts the stand-ins of App.config's services and reads typed commands from the console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.ServiceBases;
using TELTATRA.BusinessCore.WCF;

namespace TELTATRA.Modules.StandIns
{
    internal static class Program
    {
        private static readonly Dictionary<string, (string Usage, Action<string[]> Run)> Commands = new Dictionary<string, (string, Action<string[]>)>(StringComparer.OrdinalIgnoreCase);

        public static void Command(string name, string usage, Action<string[]> run) => Commands[name] = (usage, run);

        private static void Main()
        {
            ModuleInitialization.ReserveThreads();
            var hosts = new List<ServiceHost>
            {
                new ServiceHost(typeof(RouterModuleInfo)), new ServiceHost(typeof(LicenseService)),
                new ServiceHost(typeof(SourceRuntime)),
                new ServiceHost(typeof(EmailNotifierRuntime)), new ServiceHost(typeof(SmsNotifierRuntime)),
                new ServiceHost(typeof(VoiceNotifierRuntime)), new ServiceHost(typeof(MobileNotifierRuntime)),
                new ServiceHost(typeof(ReportingRuntime)),
                new ServiceHost(typeof(MobileConfigurationService)), new ServiceHost(typeof(ReportingService))
            };
            foreach (var host in hosts)
            {
                MonoTaskOperations.ApplyToService(host);
                host.Open();
                Console.WriteLine($"{host.Description.ServiceType.Name} listens on {string.Join(", ", host.Description.Endpoints.Select(e => e.Address.Uri))}");
            }
            SourceRuntime.AddCommands();
            NotifierRuntime.AddCommands();
            AlarmSubscriber.AddCommands();
            DispatcherClients.AddCommands();
            Command("help", "help: lists the commands", args =>
            {
                foreach (var command in Commands.Values)
                    Console.WriteLine("  " + command.Usage);
            });
            Console.WriteLine("Stand-in modules ready. Type help for the commands.");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0].Equals("quit", StringComparison.OrdinalIgnoreCase))
                    break;
                if (!Commands.TryGetValue(words[0], out var command))
                {
                    Console.WriteLine($"Unknown command '{words[0]}'. Type help for the commands.");
                    continue;
                }
                try
                {
                    command.Run(words.Skip(1).ToArray());
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"{words[0]} failed: {ex.Message}");
                }
            }
            if (line != null)
                return;
            // Input ended (e.g. run in the background): keep serving until the process is stopped.
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Calls each endpoint of the stand-ins' configuration named <paramref name="name"/>, <paramref name="name"/>#2, … (one per Dispatcher); a failed call is printed.
        /// </summary>
        public static void CallEach<T>(string name, Action<T> call)
        {
            var module = new ModuleInformation(string.Empty, name);
            var endpoints = ServiceEndpointCache.Singleton.GetEndpointNames(typeof(T), module).Zip(ServiceEndpointCache.Singleton.GetAddresses(typeof(T), module), (n, a) => (Name: n, Address: a));
            foreach (var endpoint in endpoints)
            {
                try
                {
                    Call(endpoint.Name, call);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"{endpoint.Name} ({endpoint.Address}) failed: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Prints the answer of <paramref name="module"/>'s <paramref name="request"/>.
        /// </summary>
        public static void Print(string module, string request, GenericResult result) =>
            Console.WriteLine($"[{module}] {request}: {(result.Succeeded ? "succeeded" : result.Error)}");

        /// <summary>
        /// Calls the endpoint of the stand-ins' configuration named <paramref name="endpointName"/>.
        /// </summary>
        public static void Call<T>(string endpointName, Action<T> call)
        {
            var factory = new ChannelFactory<T>(endpointName);
            MonoTaskOperations.ApplyToClient(factory.Endpoint);
            var channel = factory.CreateChannel();
            try
            {
                call(channel);
                ((ICommunicationObject)channel).Close();
            }
            catch
            {
                ((ICommunicationObject)channel).Abort();
                throw;
            }
            finally
            {
                factory.Abort();
            }
        }
    }
}
