/*
 * Keeps one shared cache of ILoopBlock objects keyed by id, filled through the base class from the
 * factory below.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class LoopBlockCache : ObjectBasedCache<ILoopBlock>
    {
        #region Properties
        private static readonly LoopBlockCache _instance = new LoopBlockCache();
        public static LoopBlockCache Singleton => _instance;

        public override IObjectFactory<ILoopBlock> ObjectFactory { get; } = new GenericObjectFactory<LoopBlockEdit, ILoopBlock>();
        #endregion

        #region Constructors
        /// <summary>
        /// The private constructor leaves Singleton as the only instance, so every caller shares
        /// one dictionary.
        /// </summary>
        private LoopBlockCache()
        {

        }
        #endregion
    }
}
