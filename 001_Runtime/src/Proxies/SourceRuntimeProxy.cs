/*
 * Forwards an acknowledgement request to the preferred source runtime of the given type and turns
 * a failed call into an error result.
 */
using System.Threading.Tasks;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business;
using TELTATRA.Dispatcher.Business.Resources;
using TELTATRA.Dispatcher.Runtime.SourceRuntime;
using ModuleInfo = TELTATRA.Dispatcher.Business.ModuleInfo;

namespace TELTATRA.Dispatcher.Runtime.Proxies
{
    internal class SourceRuntimeProxy : ISourceRuntimeProxy
    {
        public async Task<GenericResult> RequestAck(AckRequestData requestData, string sourceType)
        {
            // ConfigureAwait(false) lets the continuation run without the captured context.
            var response = await Invoker<ISourceRuntime, SourceRuntimeClient>
                .TryInvokePreferredAsync(client => client.RequestAckAsync(requestData), new ModuleInformation(ModuleInfo.System, sourceType)).ConfigureAwait(false);
            // If the call itself fails, a new error result naming sourceType is returned. If the
            // call got through, the source's own result is passed back as it is, whether it
            // succeeded or not.
            if(!response.Succeeded)
                return new GenericResult(string.Format(DispatcherStringResources.Error_UnableToReachSourceForAck, sourceType));
            
            return response.Result;
        }
    }
}
