/*
 * Checks that the runtime started by the shared fixture answers its status and standby services
 * over WCF, refuses calls once its host is stopped, and answers again after the host is restarted.
 */
using System.ServiceModel;
using TELTATRA.BusinessCore.Interfaces;
using Xunit;

namespace TELTATRA.Dispatcher.Runtime.Tests
{
    /// <summary>
    /// Shares the single fixture with the other runtime tests, so the host must end running,
    /// because later tests call it.
    /// </summary>
    [Collection(RuntimeCollection.Name)]
    public class RuntimeHostTests
    {
        private readonly RuntimeFixture _runtime;

        public RuntimeHostTests(RuntimeFixture runtime)
        {
            _runtime = runtime;
        }

        [Fact]
        public void StartedRuntimeAnswersOverWcfUntilItIsStoppedAndAgainWhenRestarted()
        {
            Assert.True(RuntimeFixture.Call<IModuleState, bool>("RequestStatus", s => s.IsRunning()));
            Assert.True(RuntimeFixture.Call<IStandbyActivate, bool>("StandbyActivate", s => s.IsActive()));
            Assert.Equal("Dispatcher", RuntimeFixture.Call<IStandbyActivate, string>("StandbyActivate", s => s.GetModuleInfo().ModuleType));

            _runtime.Host.Stop();
            // Once the host is stopped, the client call must fail with some
            // CommunicationException.
            Assert.ThrowsAny<CommunicationException>(() => RuntimeFixture.Call<IModuleState, bool>("RequestStatus", s => s.IsRunning()));

            // Restarting here leaves the shared host running for the rest of the collection.
            _runtime.Host.Start();
            Assert.True(RuntimeFixture.Call<IModuleState, bool>("RequestStatus", s => s.IsRunning()));
        }
    }
}
