namespace CaltaFen.ROL.DataState.UploadFlowJudger
{
    /// <summary>
    /// 上报方式判断器必要参数
    /// </summary>
    public class UploadFlowJudgeParameter
    {
        /// <summary>
        /// 任务Id
        /// </summary>
        public int TaskId
        {
            // Task used to find the task definition and its run options.
            get;
            set;
        }

        /// <summary>
        /// 实体键值
        /// </summary>
        public string EntityKey
        {
            // Entity key of the reporting unit being judged.
            get;
            set;
        }

        /// <summary>
        /// 时期
        /// </summary>
        public string Period
        {
            // Period code in the format PeriodWrapper parses.
            get;
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="entityKey">实体键值</param>
        public UploadFlowJudgeParameter(int taskId, string period, string entityKey)
        {
            TaskId = taskId;
            Period = period;
            EntityKey = entityKey;
        }
    }
}
