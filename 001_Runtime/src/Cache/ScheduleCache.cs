/*
 * Keeps one shared cache of schedules. The factories it hands to the generic base cache build
 * ISchedule objects from ScheduleView data, singly or as a whole ScheduleViewCollection.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Dispatcher.Business.Schedule;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;
using TELTATRA.BusinessCore.MessageData;
using ScheduleCollection = TELTATRA.Dispatcher.Business.Schedule.ScheduleViewCollection;

namespace TELTATRA.Dispatcher.Runtime.Cache
{
    /// <summary>
    /// A cache that keeps track of all the available "Schedule" instances.
    /// </summary>
    public class ScheduleCache :  ObjectCollectionBasedCache<ISchedule>
    {
        #region Constructors

        /// <summary>
        /// Private, so the static _instance is the only ScheduleCache built.
        /// </summary>
        private ScheduleCache()
        {
        }

        #region Singleton Properties and Methods

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        public static ScheduleCache Singleton
        {
            get { return _instance; }
        }
        /// <summary>
        /// Set once by the static initializer; Singleton always returns this object.
        /// </summary>
        private static readonly ScheduleCache _instance = new ScheduleCache();
        #endregion
        #endregion

        /// <summary>
        /// Builds single ISchedule items from ScheduleView data; the collection factory below does
        /// the same for a whole collection.
        /// </summary>
        public override IObjectFactory<ISchedule> ObjectFactory { get; } = new GenericObjectFactory<ScheduleView, ISchedule>();
        public override IObjectCollectionFactory<ISchedule> CollectionFactory { get; } = 
                new GenericCollectionFactory<ScheduleView, ScheduleViewCollection, ISchedule>();
    }
}
