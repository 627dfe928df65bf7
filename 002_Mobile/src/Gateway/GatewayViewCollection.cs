/*
 * Declares the read-only list of GatewayView items, taking all list behavior from
 * Win911ReadOnlyListBase without adding members.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.SearchCriteria;

namespace TELTATRA.Notifier.Mobile.Business.Gateway
{
    [Serializable]
    public class GatewayViewCollection : Win911ReadOnlyListBase<GatewayViewCollection, GatewayView>
    {
        
    }
}
