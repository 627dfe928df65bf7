/*
 * Keeps one shared cache of notification policy strategies. The factories it hands to the generic
 * base cache build IStrategy objects from NotificationPolicyView data, one item at a time or as a
 * collection.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.NotificationPolicy;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.Dispatcher.Runtime.Cache
{
    /// <summary>
    /// A cache that keeps track of all the available "Notification Policy Strategy" instances.
    /// </summary>
    public class NotificationPolicyCache : ObjectCollectionBasedCache<IStrategy>
    {
        #region Constructors

        /// <summary>
        /// Private, so the static _instance below is the one instance reachable from outside.
        /// </summary>
        private NotificationPolicyCache()
        {
        }

        #region Singleton Properties and Methods

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        public static NotificationPolicyCache Singleton
        {
            get { return _instance; }
        }
        /// <summary>
        /// Set by the static initializer once, before the type is first used, so every caller of
        /// Singleton gets this same object.
        /// </summary>
        private static readonly NotificationPolicyCache _instance = new NotificationPolicyCache();
        #endregion
        #endregion

        /// <summary>
        /// Turns NotificationPolicyView data into IStrategy objects, and the next factory does the
        /// same for whole collections.
        /// </summary>
        public override IObjectFactory<IStrategy> ObjectFactory { get; } = new GenericObjectFactory<NotificationPolicyView, IStrategy>();
        public override IObjectCollectionFactory<IStrategy> CollectionFactory { get; } = 
            new GenericCollectionFactory<NotificationPolicyView, NotificationPolicyViewCollection, IStrategy>();
    }
}
