using System.ComponentModel;

namespace CaltaFen.CommonControl.Control.PageSelect
{
    /// <summary>
    /// 翻页之前发生；e.Cancel 为 true 时不翻页
    /// </summary>
    public delegate void BeforePageSelectHandler(object sender, CancelEventArgs e);
}
