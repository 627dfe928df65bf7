/*
 * Keeps one shared, id-keyed cache of INotificationBlock objects; with no access modifier, the
 * class is visible only within its own assembly.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    class NotificationBlockCache : ObjectBasedCache<INotificationBlock>
    {
        #region Properties
        private static readonly NotificationBlockCache _instance = new NotificationBlockCache();
        public static NotificationBlockCache Singleton => _instance;

        /// <summary>
        /// GetItem misses and RefreshItem calls fetch through this factory, which is typed with
        /// NotificationBlockEdit.
        /// </summary>
        public override IObjectFactory<INotificationBlock> ObjectFactory { get; } = new GenericObjectFactory<NotificationBlockEdit, INotificationBlock>();
        #endregion

        #region Constructors
        private NotificationBlockCache()
        {

        }
        #endregion
    }
}
