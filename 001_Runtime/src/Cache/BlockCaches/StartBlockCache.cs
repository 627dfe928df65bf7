/*
 * Keeps one shared cache of IStartBlock objects keyed by id, filled through the base class from
 * the factory below.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class StartBlockCache : ObjectBasedCache<IStartBlock>
    {
        #region Properties
        private static readonly StartBlockCache _instance = new StartBlockCache();
        public static StartBlockCache Singleton => _instance;

        /// <summary>
        /// Cache misses and refreshes fetch through this factory, which is typed with
        /// StartBlockEdit.
        /// </summary>
        public override IObjectFactory<IStartBlock> ObjectFactory { get; } = new GenericObjectFactory<StartBlockEdit, IStartBlock>();
        #endregion

        #region Constructors
        private StartBlockCache()
        {

        }
        #endregion
    }
}
