namespace com.miletra.authority
{
    /// <summary>
    /// 虚拟权限判断（<see cref="VirtualAuthJudge"/>）的结论。
    /// </summary>
    public enum VirtualAuthJudgeResult
    {
        /// <summary>不下结论，照常检查权限。</summary>
        Pass = 0,
        /// <summary>拥有全部权限，不再逐项检查。</summary>
        AllAuth = 1,
        /// <summary>没有操作权限。</summary>
        NoAuth = 2,
        /// <summary>无法判断，照常检查权限。</summary>
        Impossible = 3
    }
}
