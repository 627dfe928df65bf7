/*
 * Keeps one shared, id-keyed cache of IReportAllBlock objects, loaded on demand through the base
 * class.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class ReportAllBlockCache : ObjectBasedCache<IReportAllBlock>
    {
        #region Properties
        private static readonly ReportAllBlockCache _instance = new ReportAllBlockCache();
        public static ReportAllBlockCache Singleton => _instance;

        /// <summary>
        /// Cache misses and refreshes fetch through this factory, which is typed with
        /// ReportAllBlockEdit.
        /// </summary>
        public override IObjectFactory<IReportAllBlock> ObjectFactory { get; } = new GenericObjectFactory<ReportAllBlockEdit, IReportAllBlock>();
        #endregion

        #region Constructors
        private ReportAllBlockCache()
        {

        }
        #endregion
    }
}
