/*
 * Keeps one shared, id-keyed cache of IScheduleDecisionBlock objects, filled by the base class's
 * fetch and refresh methods.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class ScheduleDecisionBlockCache : ObjectBasedCache<IScheduleDecisionBlock>
    {
        #region Properties
        private static readonly ScheduleDecisionBlockCache _instance = new ScheduleDecisionBlockCache();
        public static ScheduleDecisionBlockCache Singleton => _instance;

        /// <summary>
        /// GetItem misses and RefreshItem calls fetch through this factory, which is typed with
        /// ScheduleDecisionBlockEdit.
        /// </summary>
        public override IObjectFactory<IScheduleDecisionBlock> ObjectFactory { get; } = new GenericObjectFactory<ScheduleDecisionBlockEdit, IScheduleDecisionBlock>();
        #endregion

        #region Constructors
        private ScheduleDecisionBlockCache()
        {

        }
        #endregion
    }
}
