namespace TELTATRA.Dispatcher.Runtime.RuntimeObjects {
    using System.Threading.Tasks;
    using TELTATRA.BusinessCore;
    using TELTATRA.Dispatcher.Business.Interfaces;
    using TELTATRA.Dispatcher.Log;
    using TELTATRA.Dispatcher.Runtime.Proxies;

    /// <summary>
    /// A Factory which is used to produce Runtime Block objects.
    /// </summary>
    public interface IBlockBaseFactory {
        /// <summary>
        /// Fetches a block object instance.
        /// </summary>
        /// <param name="id">GUID of the block.</param>
        /// <param name="category">Category, used as a hint and sanity check.</param>
        ITacticBlock FetchBlock(System.Guid id, string category);

        /// <summary>
        /// Asynchronously, Refreshes the block.
        /// </summary>
        /// <param name="id">The block's GUID.</param>
        /// <param name="category">The category, used as a hint.</param>
        Task<ITacticBlock> RefreshBlock(System.Guid id, string category);
    }
}
