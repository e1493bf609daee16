using Microsoft.VisualStudio.CommandBars;

namespace CaltaFen.Addin.Gac
{
    /// <summary>
    /// 命令条下拉框菜单事件接口。
    /// </summary>
    public interface ICommandBarChangeEvent
    {
        /// <summary>
        /// 选择变更事件。
        /// </summary>
        /// <param name="ctrl">命令条下拉菜单控件。</param>
        void Change(CommandBarComboBox ctrl);
    }
}
