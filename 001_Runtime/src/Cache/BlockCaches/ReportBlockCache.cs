/*
 * Keeps one shared cache of IReportBlock objects keyed by id, filled through the base class from
 * the factory below.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class ReportBlockCache : ObjectBasedCache<IReportBlock>
    {
        #region Properties
        private static readonly ReportBlockCache _instance = new ReportBlockCache();
        public static ReportBlockCache Singleton => _instance;

        public override IObjectFactory<IReportBlock> ObjectFactory { get; } = new GenericObjectFactory<ReportBlockEdit, IReportBlock>();
        #endregion

        #region Constructors
        /// <summary>
        /// The private constructor leaves Singleton as the only instance, so every caller shares
        /// one dictionary.
        /// </summary>
        private ReportBlockCache()
        {

        }
        #endregion
    }
}
