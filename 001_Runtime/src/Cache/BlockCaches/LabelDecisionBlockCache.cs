/*
 * Keeps one shared, id-keyed cache of ILabelDecisionBlock objects, filled by the base class's
 * fetch and refresh methods.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class LabelDecisionBlockCache : ObjectBasedCache<ILabelDecisionBlock>
    {
        #region Properties
        private static readonly LabelDecisionBlockCache _instance = new LabelDecisionBlockCache();
        public static LabelDecisionBlockCache Singleton => _instance;

        /// <summary>
        /// Cache misses and refreshes fetch through this factory, which is typed with
        /// LabelDecisionBlockEdit.
        /// </summary>
        public override IObjectFactory<ILabelDecisionBlock> ObjectFactory { get; } = new GenericObjectFactory<LabelDecisionBlockEdit, ILabelDecisionBlock>();
        #endregion

        #region Constructors
        private LabelDecisionBlockCache()
        {

        }
        #endregion
    }
}
