/*
 * Value struct of four public string fields: DWZDM, TaskId, StartPeriod and EndPeriod.
 */
namespace CaltaFen.ROL.Workflow.Report.TaskConfig
{
    /// <summary>
    /// 用于判断任务设置At结是否已经解析到用户单元
    /// </summary>
    public struct ConfigStructFromCache
    {
        public string DWZDM;
        public string TaskId;
        public string StartPeriod;
        public string EndPeriod;
    }
}
