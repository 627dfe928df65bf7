/*
 * Keeps one shared cache of tactic business objects built from TacticView data and answers name
 * lookups by id. It adds two rules on top of the generic base cache. A full refresh also reloads
 * the item keyed by Guid.Empty as a separate step. That same item is judged by its own IsValid
 * flag instead of the base validity check.
 */
using System;
using TELTATRA.BusinessCore.Factories;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Dispatcher.Business.Tactic;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;
using System.Threading.Tasks;
using TELTATRA.BusinessCore.MessageData;

namespace TELTATRA.Dispatcher.Runtime.Cache
{
    /// <summary>
    /// A cache that keeps track of all the available "Tactic" instances.
    /// </summary>
    public class TacticCache : ObjectCollectionBasedCache<ITacticBusinessObject>, ITacticNameProvider
    {
        #region Constructors

        /// <summary>
        /// Private, so the static _instance is the only TacticCache built.
        /// </summary>
        private TacticCache()
        {
        }

        #region Singleton Properties and Methods

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        public static TacticCache Singleton
        {
            get { return _instance; }
        }
        private static readonly TacticCache _instance = new TacticCache();
        #endregion
        #endregion

        public override IObjectFactory<ITacticBusinessObject> ObjectFactory { get; } = new GenericObjectFactory<TacticView, ITacticBusinessObject>();
        public override IObjectCollectionFactory<ITacticBusinessObject> CollectionFactory { get; } =
                new GenericCollectionFactory<TacticView, TacticViewCollection, ITacticBusinessObject>();

        /// <summary>
        /// The base refresh runs first, then the Guid.Empty item is refreshed on its own. Only the
        /// base result is returned, so the second step's outcome does not show in the response.
        /// ConfigureAwait(true) resumes each step on the captured context.
        /// </summary>
        public override async Task<GenericResult> RefreshAll()
        {
            var response = await base.RefreshAll().ConfigureAwait(true);
            await RefreshItem(Guid.Empty).ConfigureAwait(true);
            return response;
        }

        /// <summary>
        /// Same lookup as the basic tactic cache: an id missing from the store gives string.Empty.
        /// </summary>
        public string GetName(Guid id)
        {
            ITacticBusinessObject tactic;
            if (_cache.TryGetValue(id, out tactic))
            {
                return tactic.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Only a non-null object whose Id is Guid.Empty takes the first branch; there its own
        /// IsValid decides alone, and a false value is logged as an error. A null object and every
        /// other id fall through to the base rule.
        /// </summary>
        public override bool IsBusinessObjectValid(ITacticBusinessObject businessObject)
        {
            if (businessObject != null && businessObject.Id.Equals(Guid.Empty))
            {
                var isValid = businessObject.IsValid;
                if (!isValid)
                {
                    Logger.Log(LogType.Error, 0,
                        $@"{typeof(TacticView)} with id {businessObject.Id} is not in valid state. This notification policy will be ignored. Alarms associated with this notification policy will not be processed.");
                }

                return isValid;
            }

            return base.IsBusinessObjectValid(businessObject);
        }
    }
}
