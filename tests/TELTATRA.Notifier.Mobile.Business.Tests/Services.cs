using System;
using System.ServiceModel;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Data;
using TELTATRA.BusinessCore.DTOs;
using TELTATRA.BusinessCore.WCF;
using Xunit;

// The tests share the data file and the ports of their hosted services.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELTATRA.Notifier.Mobile.Business.Tests
{
    /// <summary>
    /// The services the Mobile library calls, hosted on 127.0.0.1 as the tests' App.config places them, and the data file they share.
    /// </summary>
    internal static class Services
    {
        /// <summary>
        /// Opens the service <typeparamref name="T"/>; disposing the host stops it.
        /// </summary>
        public static ServiceHost Host<T>()
        {
            var host = new ServiceHost(typeof(T));
            MonoTaskOperations.ApplyToService(host);
            host.Open();
            return host;
        }

        /// <summary>
        /// Whether <paramref name="condition"/> holds within five seconds: the library tells the other modules in the background.
        /// </summary>
        public static async Task<bool> Eventually(Func<bool> condition)
        {
            // It makes up to 50 checks 100 ms apart. The condition is checked once more after the
            // last wait, so a late success still counts.
            for (var i = 0; i < 50 && !condition(); i++)
                await Task.Delay(100);
            return condition();
        }

        public static T Store<T>(T dto) where T : DtoBase
        {
            // Any id already on the DTO is replaced, so stored rows never collide with rows from
            // earlier runs.
            dto.Id = Guid.NewGuid();
            DataStore.Singleton.Save(dto);
            return dto;
        }
    }
}
