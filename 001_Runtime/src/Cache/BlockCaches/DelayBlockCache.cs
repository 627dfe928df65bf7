/*
 * Keeps one shared, id-keyed cache of IDelayBlock objects, filled through the base class from the
 * factory below.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class DelayBlockCache : ObjectBasedCache<IDelayBlock>
    {
        #region Properties
        private static readonly DelayBlockCache _instance = new DelayBlockCache();
        public static DelayBlockCache Singleton => _instance;

        public override IObjectFactory<IDelayBlock> ObjectFactory { get; } = new GenericObjectFactory<DelayBlockEdit, IDelayBlock>();
        #endregion

        #region Constructors
        /// <summary>
        /// The private constructor leaves Singleton as the only instance, so every caller shares
        /// one dictionary.
        /// </summary>
        private DelayBlockCache()
        {

        }
        #endregion
    }
}
