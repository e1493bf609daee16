using Microsoft.VisualStudio.CommandBars;

namespace CaltaFen.Addin.Gac
{
    /// <summary>
    /// 命令条按钮菜单事件接口。
    /// </summary>
    public interface ICommandBarClickEvent
    {
        /// <summary>
        /// 按钮点击事件。
        /// </summary>
        /// <param name="ctrl">命令条按钮菜单控件。</param>
        /// <returns>返回True取消默认方法，返回False实行默认方法。</returns>
        bool Click(CommandBarButton ctrl);
    }
}
