/*
 * Keeps one shared cache of ICommentBlock objects keyed by id, loaded on demand through the base
 * class.
 */
using TELTATRA.BusinessCore.Factories;
using TELTATRA.Dispatcher.Business.Tactic.Blocks;
using TELTATRA.Dispatcher.Runtime.Cache.CacheBase;

namespace TELTATRA.Dispatcher.Runtime.Cache.BlockCaches
{
    public class CommentBlockCache : ObjectBasedCache<ICommentBlock>
    {
        #region Properties
        private static readonly CommentBlockCache _instance = new CommentBlockCache();
        public static CommentBlockCache Singleton => _instance;

        /// <summary>
        /// GetItem misses and RefreshItem calls fetch through this factory, which is typed with
        /// CommentBlockEdit.
        /// </summary>
        public override IObjectFactory<ICommentBlock> ObjectFactory { get; } = new GenericObjectFactory<CommentBlockEdit, ICommentBlock>();
        #endregion

        #region Constructors
        private CommentBlockCache()
        {

        }
        #endregion
    }
}
