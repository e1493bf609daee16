using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.QueryPanel.Plugin
{
    /// <summary>
    /// 工具栏接口
    /// </summary>
    public interface IQueryToolBarPlugin : IPluginModel
    {
        /// <summary>
        /// 添加按钮
        /// </summary>
        /// <param name="item"></param>
        /// <param name="onClick"></param>
        void AddItem(ToolItem item, ToolBarItemClick onClick);
        /// <summary>
        /// 更新按钮状态
        /// </summary>
        /// <param name="name"></param>
        /// <param name="enable"></param>
        /// <param name="visible"></param>
        void UpdateItemState(string name, bool enable, bool visible);

        /// <summary>
        /// 更新按钮数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="data"></param>
        void UpdateItemData(string name, object data);
        /// <summary>
        /// 更新按钮显示标题
        /// </summary>
        /// <param name="name"></param>
        /// <param name="title"></param>
        void UpdateItemTitle(string name, string title);
        /// <summary>
        /// 更新按钮显示图表
        /// </summary>
        /// <param name="name"></param>
        /// <param name="icon"></param>
        void UpdateItemIcon(string name, string icon);
        /// <summary>
        /// 选中按钮的Data
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        object GetSelItemData(string name);

        /// <summary>
        /// 提交按钮修改
        /// </summary>
        void Update();

    }
}
