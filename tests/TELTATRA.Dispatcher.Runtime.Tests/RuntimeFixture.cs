using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.ServiceBases;
using TELTATRA.BusinessCore.WCF;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Log;
using StandIns = TELTATRA.Modules.StandIns;
using Xunit;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// The Dispatcher runtime started in this process, as its debug console starts it, over the data file of <see cref="TestData"/>,
    /// with the stand-in Router, source, notifier and reporting runtimes of stubs/Modules.
    /// </summary>
    public sealed class RuntimeFixture : IDisposable
    {
        private readonly List<ServiceHost> _standIns = new List<ServiceHost>();

        public RuntimeFixture()
        {
            // Deleting first means the runtime starts from this test data alone, without objects
            // saved by earlier runs. File.Delete does nothing when the file is missing.
            File.Delete(DataStore.Singleton.FilePath);
            // The data must be written before Host.Start so the runtime loads this configuration
            // when it starts.
            TestData.Write();
            ModuleInitialization.ReserveThreads();
            foreach (var type in new[] { typeof(StandIns.RouterModuleInfo), typeof(StandIns.SourceRuntime), typeof(StandIns.EmailNotifierRuntime), typeof(StandIns.SmsNotifierRuntime),
                typeof(StandIns.VoiceNotifierRuntime), typeof(StandIns.ReportingRuntime) })
            {
                var host = new ServiceHost(type);
                MonoTaskOperations.ApplyToService(host);
                host.Open();
                _standIns.Add(host);
            }
            Host.Start();
        }

        internal DispatcherModuleRuntimeHost Host { get; } = new DispatcherModuleRuntimeHost();

        public static T Store<T>(T dto) where T : DtoBase
        {
            // An Id is assigned only when none is set, so callers can still store under an Id they
            // chose.
            if (dto.Id == Guid.Empty)
                dto.Id = Guid.NewGuid();
            DataStore.Singleton.Save(dto);
            return dto;
        }

        /// <summary>
        /// Calls the runtime's service at <paramref name="path"/> over WCF.
        /// </summary>
        public static void Call<TContract>(string path, Action<TContract> call) => Call<TContract, bool>(path, service =>
        {
            call(service);
            return true;
        });

        /// <summary>
        /// Calls the runtime's service at <paramref name="path"/> over WCF.
        /// </summary>
        public static TResult Call<TContract, TResult>(string path, Func<TContract, TResult> call)
        {
            // Each call gets its own factory and channel, so a faulted call never affects the next
            // one.
            var factory = new ChannelFactory<TContract>(new BasicHttpBinding(), "http://127.0.0.1:18610/" + path);
            MonoTaskOperations.ApplyToClient(factory.Endpoint);
            try
            {
                return call(factory.CreateChannel());
            }
            finally
            {
                // Abort is used rather than Close because Close can throw on a faulted channel.
                // That happens when the runtime is stopped, and would hide the call's own
                // exception.
                factory.Abort();
            }
        }

        /// <summary>
        /// What the stand-in notifiers received about the source's alarm <paramref name="alarm"/>, once <paramref name="until"/> holds
        /// for it (or 15 seconds have passed).
        /// </summary>
        public static List<(string Module, string Operation, Guid ConnectionId, NotificationEvent Event)> Received(string alarm,
            Func<List<(string Module, string Operation, Guid ConnectionId, NotificationEvent Event)>, bool> until)
        {
            var id = StandIns.SourceRuntime.IdOf(alarm);
            List<(string, string, Guid, NotificationEvent)> received = null;
            // The filter on alarm id keeps other tests' notifications out. The last list read is
            // kept, so the caller sees what arrived even when the wait timed out.
            Until(() => until(received = StandIns.NotifierRuntime.Received.Where(r => id.Equals(r.AlarmId)).Select(r => (r.Module, r.Operation, r.ConnectionId, r.Event)).ToList()));
            return received;
        }

        /// <summary>
        /// Waits until <paramref name="condition"/> holds, or 15 seconds have passed.
        /// </summary>
        public static void Until(Func<bool> condition)
        {
            // A timeout does not fail the test. Callers assert after waiting, so a condition still
            // false after 15 s shows up there. The condition is polled every 100 ms.
            var deadline = DateTime.Now.AddSeconds(15);
            while (!condition() && DateTime.Now < deadline)
                Thread.Sleep(100);
        }

        /// <summary>
        /// Whether the event log says that a tactic of the source's alarm <paramref name="alarm"/> has terminated.
        /// </summary>
        public static bool TacticTerminated(string alarm)
        {
            var id = StandIns.SourceRuntime.IdOf(alarm).ToString();
            // Log entries end with the resource text, so an ordinal EndsWith matches them.
            return DispatcherLogger.ReadLog().Any(e => e.AlarmId == id && e.Text.EndsWith(DispatcherStringResources.Message_TacticTerminated, StringComparison.Ordinal));
        }

        public void Dispose()
        {
            Host.Stop();
            foreach (var host in _standIns)
                host.Close();
        }
    }

    [CollectionDefinition(Name)]
    public class RuntimeCollection : ICollectionFixture<RuntimeFixture>
    {
        public const string Name = "Runtime";
    }
}
