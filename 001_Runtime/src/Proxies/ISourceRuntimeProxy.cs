namespace TELTATRA.Dispatcher.Runtime.Proxies {
    using System.Threading.Tasks;
    using TELTATRA.BusinessCore;
    using TELTATRA.BusinessCore.MessageData;
    using TELTATRA.Dispatcher.Log;

    /// <summary>
    /// The source runtime proxy.
    /// </summary>
    public interface ISourceRuntimeProxy {
        /// <summary>
        /// Requests an asynchronous acknowledgment.
        /// </summary>
        /// <param name="requestData">The ack request date.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns>
        /// A contract confirmation.
        /// </returns>
        Task<GenericResult> RequestAck(AckRequestData requestData, string sourceType);
    }
}
