/*
 * Holds one process-wide cache of basic tactics and answers name lookups by id as an
 * ITacticNameProvider. The two factories it hands to the generic base cache build IBasicTactic
 * objects from BasicTacticView data, either as single items or as whole collections.
 */
using System;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.BasicTactic;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.Dispatcher.Business.Tactic;

namespace TELTATRA.Dispatcher.Runtime.Cache
{
    /// <summary>
    /// A cache that keeps track of all the available "Basic Tactic" instances.
    /// </summary>
    public class BasicTacticCache : ObjectCollectionBasedCache<IBasicTactic>, ITacticNameProvider 
    {
        #region Constructors

        /// <summary>
        /// Private, so the static _instance is the only instance anyone can reach.
        /// </summary>
        private BasicTacticCache()
        {
        }

        #region Singleton Properties and Methods

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        public static BasicTacticCache Singleton
        {
            get { return _instance; }
        }
        private static readonly BasicTacticCache _instance = new BasicTacticCache();
        #endregion
        #endregion

        /// <summary>
        /// Both factories produce IBasicTactic from BasicTacticView data: this one builds single
        /// items, and the next builds whole collections.
        /// </summary>
        public override IObjectFactory<IBasicTactic> ObjectFactory { get; } = new GenericObjectFactory<BasicTacticView, IBasicTactic>();
        public override IObjectCollectionFactory<IBasicTactic> CollectionFactory { get; } = 
                new GenericCollectionFactory<BasicTacticView, BasicTacticViewCollection, IBasicTactic>();

        /// <summary>
        /// Looks the id up in the base cache's store. An id that is not cached yields string.Empty
        /// rather than null or an exception.
        /// </summary>
        public string GetName(Guid id)
        {
            IBasicTactic tactic;
            if (_cache.TryGetValue( id, out tactic ))
            {
                return tactic.Name;
            }

            return string.Empty;
        }
    }
}
