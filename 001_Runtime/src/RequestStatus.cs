/*
 * Exposes the base ModuleState as its own WCF service type and adds no members.
 */
using TELTATRA.BusinessCore.ServiceBases;

namespace TELTATRA.Dispatcher.Runtime
{
    public class RequestStatus : ModuleState
    {
    }
}
