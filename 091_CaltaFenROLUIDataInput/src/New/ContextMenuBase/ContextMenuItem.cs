using System;

namespace CaltaFen.ROL.UI.DataInput.New.ContextMenuBase
{
    /// <summary>
    /// 上下文菜单项
    /// </summary>
    public class ContextMenuItem
    {
        /// <summary>
        /// 排序索引
        /// </summary>
        public string Order;

        /// <summary>
        /// 分组ID
        /// <para>同级菜单项聚合在一组并用一个分隔符与上级菜单项间隔</para>
        /// </summary>
        public string GroupId;

        /// <summary>
        /// 菜单项标识
        /// </summary>
        public string Id;

        /// <summary>
        /// 菜单项显示的文本
        /// </summary>
        public string Name;

        /// <summary>
        /// 悬停提示文本
        /// </summary>
        public string Title;

        /// <summary>
        /// 菜单项对应的控件
        /// </summary>
        public string TargetMenuStrip;

        /// <summary>
        /// 菜单项Click事件
        /// </summary>
        public EventHandler MenuClickHandler;

        /// <summary>
        /// 上级菜单项ID
        /// </summary>
        public string ParentId;

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Enable;

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible;

        /// <summary>
        /// 图标样式
        /// </summary>
        public string ImageCssClass;

        /// <summary>
        /// New items start enabled and visible; callers only need to set the fields they want to
        /// turn off.
        /// </summary>
        public ContextMenuItem()
        {
            Enable = true;
            Visible = true;
        }
    }
}
