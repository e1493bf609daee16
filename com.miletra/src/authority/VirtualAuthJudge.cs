namespace com.miletra.authority
{
    /// <summary>
    /// 操作前由调用方提供的权限判断：按参数给出结论，见 <see cref="VirtualAuthJudgeResult"/>。
    /// </summary>
    public delegate VirtualAuthJudgeResult VirtualAuthJudge(object param);
}
