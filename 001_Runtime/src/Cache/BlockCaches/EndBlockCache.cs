/*
 * Keeps one shared cache of IEndBlock objects keyed by id, loaded on demand through the base
 * class.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class EndBlockCache : ObjectBasedCache<IEndBlock>
    {
        #region Properties
        private static readonly EndBlockCache _instance = new EndBlockCache();
        public static EndBlockCache Singleton => _instance;

        public override IObjectFactory<IEndBlock> ObjectFactory { get; } = new GenericObjectFactory<EndBlockEdit, IEndBlock>();
        #endregion

        #region Constructors
        /// <summary>
        /// A private constructor keeps Singleton the only instance, so all callers see the same
        /// entries.
        /// </summary>
        private EndBlockCache()
        {

        }
        #endregion
    }
}
