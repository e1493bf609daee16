namespace CaltaFen.ROL.DataState
{
    /// <summary>
    /// 虚拟权限判断的结果。0 (Pass) is what an operation without a judge gets: the normal
    /// authority check applies. Only AllAuth skips it, and NoAuth refuses the operation.
    /// </summary>
    public enum VirtualAuthJudgeResult
    {
        /// <summary>
        /// 不作判断，按正常权限检查
        /// </summary>
        Pass = 0,
        /// <summary>
        /// 有全部权限，不再检查权限
        /// </summary>
        AllAuth = 1,
        /// <summary>
        /// 无操作权限
        /// </summary>
        NoAuth = 2,
        /// <summary>
        /// 无法判断，按正常权限检查
        /// </summary>
        Impossible = 3
    }
}
