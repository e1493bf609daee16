/*
 * An immutable record that links an actor to an entity group within a task, with a priority flag.
 * The constructor fixes all four values, and read-only properties expose them.
 */
using com.miletra.authority.resources;

namespace CaltaFen.ROL.Definitions.Data
{
    /// <summary>
    /// 参与者与实体分组关联
    /// </summary>
    public class ActorEntityGroupLink
    {
        /// <summary>
        /// These fields are readonly and assigned only in the constructor, so a link never changes
        /// after it is built.
        /// </summary>
        private readonly int _actorId;
        private readonly int _taskId;
        private readonly int _entityGroupId;
        private readonly bool _priority;

        /// <summary>
        /// 初始化一个<see cref="ActorEntityGroupLink"/>实例
        /// </summary>
        /// <param name="actorId">参与者标识</param>
        /// <param name="taskId">任务标识</param>
        /// <param name="entityGroupId">实体分组标识</param>
        /// <param name="priority">优先级</param>
        public ActorEntityGroupLink(int actorId, int taskId, int entityGroupId, bool priority)
        {
            // No validation happens here: any ids, including zero or negative ones, are stored
            // exactly as given.
            _actorId = actorId;
            _taskId = taskId;
            _entityGroupId = entityGroupId;
            _priority = priority;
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
        /// 实体分组标识
        /// </summary>
        public int EntityGroupId
        {
            get { return _entityGroupId; }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        public bool Priority
        {
            // Priority is a flag rather than a rank, so a link can express only two levels.
            get { return _priority; }
        }
    }
}
