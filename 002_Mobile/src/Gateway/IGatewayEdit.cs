namespace TELTATRA.Notifier.Mobile.Business.Gateway
{
    using System;

    /// <summary>
    /// An editable gateway.
    /// </summary>
    public interface IGatewayEdit : IGateway
    {
    }

    /// <summary>
    /// A read-only gateway, ordered by name.
    /// </summary>
    public interface IGatewayView : IGateway, IComparable<IGatewayView>
    {
        /// <summary>
        /// Declared only on the read-only view; IGatewayEdit adds no members of its own.
        /// </summary>
        string Type { get; }
    }
}
