/*
 * Keeps one shared, id-keyed cache of ISeverityDecisionBlock objects, loaded on demand through the
 * base class.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class SeverityDecisionBlockCache : ObjectBasedCache<ISeverityDecisionBlock>
    {
        #region Properties
        private static readonly SeverityDecisionBlockCache _instance = new SeverityDecisionBlockCache();
        public static SeverityDecisionBlockCache Singleton => _instance;

        public override IObjectFactory<ISeverityDecisionBlock> ObjectFactory { get; } = new GenericObjectFactory<SeverityDecisionBlockEdit, ISeverityDecisionBlock>();
        #endregion

        #region Constructors
        /// <summary>
        /// A private constructor keeps Singleton the only instance, so all callers read and refresh
        /// the same entries.
        /// </summary>
        private SeverityDecisionBlockCache()
        {

        }
        #endregion
    }
}
