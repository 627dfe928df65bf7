/*
 * Declares the editable list of GatewayEdit items, taking all list behavior from
 * Win911BusinessListBase without adding members.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.MessageData;


namespace TELTATRA.Notifier.Mobile.Business.Gateway
{
    [Serializable]
    public class GatewayEditCollection : Win911BusinessListBase<GatewayEditCollection, GatewayEdit>
    {
        
    }
}
