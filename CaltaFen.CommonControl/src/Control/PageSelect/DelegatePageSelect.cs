namespace CaltaFen.CommonControl.Control.PageSelect
{
    /// <summary>
    /// 选择了某一页；index 为从 1 开始的页号
    /// </summary>
    public delegate void DelegatePageSelect(int index);
}
