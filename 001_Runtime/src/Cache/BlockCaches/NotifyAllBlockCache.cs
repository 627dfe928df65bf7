/*
 * Keeps one shared, id-keyed cache of INotifyAllBlock objects, filled by the base class's fetch
 * and refresh methods.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class NotifyAllBlockCache : ObjectBasedCache<INotifyAllBlock>
    {
        #region Properties
        private static readonly NotifyAllBlockCache _instance = new NotifyAllBlockCache();
        public static NotifyAllBlockCache Singleton => _instance;

        public override IObjectFactory<INotifyAllBlock> ObjectFactory { get; } = new GenericObjectFactory<NotifyAllBlockEdit, INotifyAllBlock>();
        #endregion

        #region Constructors
        /// <summary>
        /// A private constructor keeps Singleton the only instance, so all callers read and refresh
        /// the same entries.
        /// </summary>
        private NotifyAllBlockCache()
        {

        }
        #endregion
    }
}
