namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// 是否标志，按整数存放（如计划任务的 PT_IsRetry 列）：0 否，1 是。
    /// </summary>
    public enum YesOrNo
    {
        No = 0,
        Yes = 1
    }
}
