/*
 * Keeps one shared, id-keyed cache of IAckDecisionBlock objects, filled by the base class's fetch
 * and refresh methods.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class AckDecisionBlockCache : ObjectBasedCache<IAckDecisionBlock>
    {
        #region Properties
        private static readonly AckDecisionBlockCache _instance = new AckDecisionBlockCache();
        public static AckDecisionBlockCache Singleton => _instance;

        /// <summary>
        /// Cache misses and refreshes fetch through this factory, which is typed with
        /// AckDecisionBlockEdit.
        /// </summary>
        public override IObjectFactory<IAckDecisionBlock> ObjectFactory { get; } = new GenericObjectFactory<AckDecisionBlockEdit, IAckDecisionBlock>();
        #endregion

        #region Constructors
        private AckDecisionBlockCache()
        {

        }
        #endregion
    }
}
