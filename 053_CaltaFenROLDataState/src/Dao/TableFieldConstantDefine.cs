namespace CaltaFen.ROL.DataState.Dao
{
    /// <summary>
    /// 上报状态表的字段名与查询语句中的参数名
    /// </summary>
    static class TableFieldConstantDefine
    {
        /// <summary>
        /// 状态表（SYS_DATASTATE）的单位主代码字段
        /// </summary>
        public const string FIELD_ENTITYKEY = "DS_ENTITYKEY";

        /// <summary>
        /// 任务ID参数
        /// </summary>
        public const string PARAMETER_TASK_ID = "TASKID";

        /// <summary>
        /// 时期参数
        /// </summary>
        public const string PARAMETER_PERIOD = "PERIOD";

        /// <summary>
        /// 数据区域参数
        /// </summary>
        public const string PARAMETER_DATAAREA = "DATAAREA";

        /// <summary>
        /// 上报状态参数
        /// </summary>
        public const string PARAMETER_DATASTATE = "DATASTATE";
    }
}
