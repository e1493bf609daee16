using com.miletra.authority.resources;

namespace CaltaFen.ROL.Definitions.Data
{
    /// <summary>
    /// 参与者与实体视图关联
    /// </summary>
    public class ActorEntityViewLink
    {
        /// <summary>
        /// Actor ID 0 marks a link that applies to every actor. The three-argument constructor uses
        /// it.
        /// </summary>
        public const int EVERYONE = 0;

        private readonly int _actorId;
        private readonly int _taskId;
        private readonly int _entityViewId;
        private readonly bool _priority;

        /// <summary>
        /// 初始化一个<see cref="ActorEntityViewLink"/>实例
        /// </summary>
        /// <param name="actorId">参与者标识</param>
        /// <param name="taskId">任务标识</param>
        /// <param name="entityViewId">实体视图标识</param>
        /// <param name="priority">优先级</param>
        public ActorEntityViewLink(int actorId, int taskId, int entityViewId, bool priority)
        {
            // Values are stored as given and never change afterwards.
            _actorId = actorId;
            _taskId = taskId;
            _entityViewId = entityViewId;
            _priority = priority;
        }

        /// <summary>
        /// 初始化一个<see cref="ActorEntityViewLink"/>实例
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="entityGroupId">实体视图标识</param>
        /// <param name="priority">优先级</param>
        public ActorEntityViewLink(int taskId, int entityGroupId, bool priority)
            : this(ActorEntityViewLink.EVERYONE, taskId, entityGroupId, priority)
        {
        }

        /// <summary>
        /// 参与者标识
        /// </summary>
        public int ActorId
        {
            get { return _actorId; }
        }

        /// <summary>
        /// 任务标识
        /// </summary>
        public int TaskId
        {
            get { return _taskId; }
        }

        /// <summary>
        /// 实体视图标识
        /// </summary>
        public int EntityViewId
        {
            get { return _entityViewId; }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        public bool Priority
        {
            get { return _priority; }
        }
    }
}
