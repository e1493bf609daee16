/*
 * Pairs a job order with its job state; both are set only by the constructor and have private
 * setters.
 */
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.TallaVo.Queue
{
    /// <summary>
    /// 一个后台任务的任务号与其作业状态，查询状态时按任务号向后台询问，结果写入作业状态。
    /// </summary>
    public class TaskJobState
    {
        /// <summary>
        /// 任务号（作业凭证）
        /// </summary>
        public string Order { get; private set; }

        /// <summary>
        /// 作业状态
        /// </summary>
        public JobState State { get; private set; }

        public TaskJobState(string order, JobState state)
        {
            this.Order = order;
            this.State = state;
        }
    }
}
