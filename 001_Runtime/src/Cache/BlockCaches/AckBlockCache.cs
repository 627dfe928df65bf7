/*
 * Keeps one shared, id-keyed cache of IAckBlock objects, loading entries through the base class
 * from the factory declared below.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class AckBlockCache : ObjectBasedCache<IAckBlock>
    {
        #region Properties
        private static readonly AckBlockCache _instance = new AckBlockCache();
        public static AckBlockCache Singleton => _instance;

        public override IObjectFactory<IAckBlock> ObjectFactory { get; } = new GenericObjectFactory<AckBlockEdit, IAckBlock>();
        #endregion

        #region Constructors
        /// <summary>
        /// The private constructor leaves Singleton as the only instance, so every caller shares
        /// one dictionary.
        /// </summary>
        private AckBlockCache()
        {

        }
        #endregion
    }
}
