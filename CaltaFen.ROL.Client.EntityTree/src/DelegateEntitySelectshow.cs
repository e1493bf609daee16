namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 显示选中的实体前：show 置为 false 则不显示
    /// </summary>
    public delegate void DelegateEntitySelectshow(ref bool show);
}
