/*
 * Refreshes the shared ServiceEndpointCache on the calling thread when asked, then returns an
 * already completed task.
 */
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.Interfaces;

namespace TELTATRA.Dispatcher.Runtime
{
    // Dispatcher
    public class RuntimeInfo : IRuntimeInfo
    {
        public Task RefreshServiceCache()
        {
            ServiceEndpointCache.Singleton.Refresh();
            return Task.CompletedTask;
        }
    }
}
