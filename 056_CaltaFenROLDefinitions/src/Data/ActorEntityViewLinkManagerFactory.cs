/*
 * Lazily creates and caches two separate singletons, the entity-view link manager and the
 * entity-group link manager, each obtained from LateBindingManager on its first request. Both
 * getters share one lock, so the first creation of one manager briefly blocks the first creation
 * of the other.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions.Data
{
    public static class ActorEntityViewLinkManagerFactory
    {
        /// <summary>
        /// Each field stays null until the first call to its getter and is never reset afterwards.
        /// </summary>
        private static IActorEntityViewLinkManager _actorEntityViewLinkInstance;
        private static IActorEntityGroupLinkManager _actorEntityGroupLinkInstance;
        private static readonly object InitLock = new object();

        /// <summary>
        /// 获取参与者与实体视图关联管理实例
        /// </summary>
        /// <returns>参与者与实体视图关联管理实例</returns>
        public static IActorEntityViewLinkManager GetActorEntityViewLinkInstance()
        {
            // The outer null test skips the lock once the instance exists, and the inner test
            // under the lock keeps two threads from both creating one. A null result is retried on
            // the next call.
            if (_actorEntityViewLinkInstance == null)
            {
                lock (InitLock)
                {
                    if (_actorEntityViewLinkInstance == null)
                    {
                        _actorEntityViewLinkInstance = LateBindingManager.NewBindingInstance<IActorEntityViewLinkManager>();
                    }
                }
            }
            return _actorEntityViewLinkInstance;
        }

        /// <summary>
        /// 获取参与者与实体分组关联管理实例
        /// </summary>
        /// <returns>参与者与实体分组关联管理实例</returns>
        public static IActorEntityGroupLinkManager GetActorEntityGroupLinkInstance()
        {
            if (_actorEntityGroupLinkInstance == null)
            {
                lock (InitLock)
                {
                    if (_actorEntityGroupLinkInstance == null)
                    {
                        _actorEntityGroupLinkInstance = LateBindingManager.NewBindingInstance<IActorEntityGroupLinkManager>();
                    }
                }
            }
            return _actorEntityGroupLinkInstance;
        }
    }
}
