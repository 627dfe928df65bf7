using System;
using System.IO;
using System.ServiceModel;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.MessageData;
using Xunit;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// The Dispatcher runtime started in this process, as its debug console starts it, over a data file the tests fill,
    /// with a Router that answers.
    /// </summary>
    public sealed class RuntimeFixture : IDisposable
    {
        private readonly ServiceHost _router;

        public RuntimeFixture()
        {
            File.Delete(DataStore.Singleton.FilePath);
            _router = new ServiceHost(typeof(Router), new Uri("http://127.0.0.1:18618/Router"));
            _router.AddServiceEndpoint(typeof(IModuleInfo), new BasicHttpBinding(), "");
            _router.Open();
            Host.Start();
        }

        internal DispatcherModuleRuntimeHost Host { get; } = new DispatcherModuleRuntimeHost();

        public static T Store<T>(T dto) where T : DtoBase
        {
            if (dto.Id == Guid.Empty)
                dto.Id = Guid.NewGuid();
            DataStore.Singleton.Save(dto);
            return dto;
        }

        /// <summary>
        /// Calls the runtime's service at <paramref name="path"/> over WCF.
        /// </summary>
        public static TResult Call<TContract, TResult>(string path, Func<TContract, TResult> call)
        {
            var factory = new ChannelFactory<TContract>(new BasicHttpBinding(), "http://127.0.0.1:18610/" + path);
            try
            {
                return call(factory.CreateChannel());
            }
            finally
            {
                factory.Abort();
            }
        }

        public void Dispose()
        {
            Host.Stop();
            _router.Close();
        }

        private class Router : IModuleInfo
        {
            public ModuleInfo GetModuleInfo() => new ModuleInfo("Router", "Router", "tests");
        }
    }

    [CollectionDefinition(Name)]
    public class RuntimeCollection : ICollectionFixture<RuntimeFixture>
    {
        public const string Name = "Runtime";
    }
}
