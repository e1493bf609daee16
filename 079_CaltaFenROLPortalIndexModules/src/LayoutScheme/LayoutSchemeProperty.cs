/*
 * Holds the display settings of a layout window: whether the title shows, the title colour and
 * icons, the title-bar icon, a background image, a height and width kept as strings, and an IsShow
 * flag. The class is marked Serializable so that instances can go through .NET serialization.
 */
using CaltaFen.ROL.Definitions;
using System;
namespace CaltaFen.ROL.PortalIndexModules.LayoutScheme
{
    [Serializable]
    public class LayoutSchemeProperty : BaseDefine
    {

        /// <summary>
        /// 是否显示标题
        /// </summary>
        public bool ShowTitle { get; set; }

        /// <summary>
        /// 标题颜色
        /// </summary>
        public string TitleColor { get; set; }

        /// <summary>
        /// 标题图标
        /// </summary>
        public string TitleIcon { get; set; }

        /// <summary>
        /// 标题栏图标
        /// </summary>
        public string TitleBarIcon { get; set; }

        /// <summary>
        /// 窗体背景图片
        /// </summary>
        public string WindowBackgroundImg { get; set; }

        /// <summary>
        /// 高
        /// </summary>
        public string Height { get; set; }

        /// <summary>
        /// 宽
        /// </summary>
        public string Width { get; set; }

        /// <summary>
        /// 是否可窗口化
        /// </summary>
        public bool IsShow { get; set; }

        /// <summary>
        /// 对本对象进行检查，检查成功后，调用本方法实现内容补全；
        /// </summary>
        public override void CheckAndComplete()
        {
            // Follows the same rule as the other definitions: after the base check, Title must be
            // non-empty and 1 to 255 characters long.
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("文章检查错误", "文章标题", Title);
            DefinitionCheck.StringLenCheck("文章检查错误", "文章标题", 1, 255, Title);
        }
        /// <summary>
        /// 浅拷贝
        /// </summary>
        public void CopyFrom(LayoutSchemeProperty layoutSchemeProperty)
        {
            // Copies the source's _ID field directly, plus Order and every property declared in
            // this class. Title is not copied, so a copy keeps its own title and needs one of its
            // own to pass CheckAndComplete.
            _ID = layoutSchemeProperty._ID;
            Height = layoutSchemeProperty.Height;
            IsShow = layoutSchemeProperty.IsShow;
            Order = layoutSchemeProperty.Order;
            ShowTitle = layoutSchemeProperty.ShowTitle;
            TitleBarIcon = layoutSchemeProperty.TitleBarIcon;
            TitleColor = layoutSchemeProperty.TitleColor;
            TitleIcon = layoutSchemeProperty.TitleIcon;
            Width = layoutSchemeProperty.Width;
            WindowBackgroundImg = layoutSchemeProperty.WindowBackgroundImg;
        }

    }
}
