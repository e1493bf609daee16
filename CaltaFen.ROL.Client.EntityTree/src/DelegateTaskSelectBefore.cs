namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 显示任务选择窗体前：show 置为 false 则不显示，直接用默认的任务
    /// </summary>
    public delegate void DelegateTaskSelectBefore(ref bool show);
}
