/*
 * Keeps one shared, id-keyed cache of ISubTacticBlock objects, filled by the base class's fetch
 * and refresh methods.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class SubTacticBlockCache : ObjectBasedCache<ISubTacticBlock>
    {
        #region Properties
        private static readonly SubTacticBlockCache _instance = new SubTacticBlockCache();
        public static SubTacticBlockCache Singleton => _instance;

        public override IObjectFactory<ISubTacticBlock> ObjectFactory { get; } = new GenericObjectFactory<SubTacticBlockEdit, ISubTacticBlock>();
        #endregion

        #region Constructors
        /// <summary>
        /// The private constructor leaves Singleton as the only instance, so every caller shares
        /// one dictionary.
        /// </summary>
        private SubTacticBlockCache()
        {

        }
        #endregion
    }
}
