/*
 * ITaskDepend implementation that carries a task ID, the TaskDependFunType operation for it and a
 * string payload; it holds data only and checks nothing.
 */
namespace CaltaFen.ROL.Definitions
{
    public class TaskDepend : ITaskDepend
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId
        {
            get;
            set;
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        public TaskDependFunType FunType
        {
            get;
            set;
        }

        /// <summary>
        /// 数据
        /// </summary>
        public string Data
        {
            get;
            set;
        }
    }
}
