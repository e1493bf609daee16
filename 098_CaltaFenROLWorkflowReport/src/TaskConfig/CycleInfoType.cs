using System;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Workflow.Report.TaskConfig
{
    /// <summary>
    /// 用来判断任务是否进行中与超时
    /// </summary>
    public struct CycleInfoType
    {
        /// <summary>
        /// 周期类型
        /// </summary>
        public string CycleType;

        /// <summary>
        /// 周期配置(原先的开始时间和停止时间信息)
        /// </summary>
        public string CycleTypeSetInfo;

        /// <summary>
        /// 年初始时间
        /// </summary>
        public DateTime TaskStartTime;

        /// <summary>
        /// 年截至时间
        /// </summary>
        public DateTime TaskStopTime;

        /// <summary>
        /// 是否重试
        /// </summary>
        public int IsRetry;

        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryCount;

        /// <summary>
        /// 重试间隔
        /// </summary>
        public int RetryTime;
    }
}
