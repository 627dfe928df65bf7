/*
 * Keeps one shared, id-keyed cache of IActiveDecisionBlock objects, filled through the base class
 * from the factory below.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class ActiveDecisionBlockCache : ObjectBasedCache<IActiveDecisionBlock>
    {
        #region Properties
        private static readonly ActiveDecisionBlockCache _instance = new ActiveDecisionBlockCache();
        public static ActiveDecisionBlockCache Singleton => _instance;

        public override IObjectFactory<IActiveDecisionBlock> ObjectFactory { get; } = new GenericObjectFactory<ActiveDecisionBlockEdit, IActiveDecisionBlock>();
        #endregion

        #region Constructors
        /// <summary>
        /// A private constructor keeps Singleton the only instance, so all callers read and refresh
        /// the same entries.
        /// </summary>
        private ActiveDecisionBlockCache()
        {

        }
        #endregion
    }
}
