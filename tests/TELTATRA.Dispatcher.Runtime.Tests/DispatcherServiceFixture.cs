using System;
using System.IO;
using System.ServiceModel;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.Dispatcher.AppServer;
using Xunit;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// The Dispatcher's DispatcherService, hosted as the runtime hosts it, over a data file the tests fill.
    /// </summary>
    public sealed class DispatcherServiceFixture : IDisposable
    {
        private readonly ServiceHost _host;

        public DispatcherServiceFixture()
        {
            File.Delete(DataStore.Singleton.FilePath);
            _host = new ServiceHost(typeof(DispatcherService), new Uri("http://127.0.0.1:18611/DispatcherService"));
            _host.AddServiceEndpoint(typeof(IDispatcherService), new BasicHttpBinding(), "");
            _host.Open();
        }

        public static T Store<T>(T dto) where T : DtoBase
        {
            if (dto.Id == Guid.Empty)
                dto.Id = Guid.NewGuid();
            DataStore.Singleton.Save(dto);
            return dto;
        }

        public void Dispose() => _host.Close();
    }

    [CollectionDefinition(Name)]
    public class DispatcherServiceCollection : ICollectionFixture<DispatcherServiceFixture>
    {
        public const string Name = "DispatcherService";
    }
}
