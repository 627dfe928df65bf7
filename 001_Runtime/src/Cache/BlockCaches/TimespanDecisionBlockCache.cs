/*
 * Keeps one shared, id-keyed cache of ITimespanDecisionBlock objects, loaded on demand through the
 * base class.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class TimespanDecisionBlockCache : ObjectBasedCache<ITimespanDecisionBlock>
    {
        #region Properties
        private static readonly TimespanDecisionBlockCache _instance = new TimespanDecisionBlockCache();
        public static TimespanDecisionBlockCache Singleton => _instance;

        /// <summary>
        /// GetItem misses and RefreshItem calls fetch through this factory, which is typed with
        /// TimespanDecisionBlockEdit.
        /// </summary>
        public override IObjectFactory<ITimespanDecisionBlock> ObjectFactory { get; } = new GenericObjectFactory<TimespanDecisionBlockEdit, ITimespanDecisionBlock>();
        #endregion

        #region Constructors
        private TimespanDecisionBlockCache()
        {

        }
        #endregion
    }
}
