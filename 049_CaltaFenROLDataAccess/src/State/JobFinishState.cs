namespace CaltaFen.ROL.DataAccess.State
{
    /// <summary>
    /// 作业结束时的结果返回码（JobState.FinishJob 的 code）。
    /// </summary>
    public enum JobFinishState
    {
        Success = 0,
        Fail = -1
    }
}
