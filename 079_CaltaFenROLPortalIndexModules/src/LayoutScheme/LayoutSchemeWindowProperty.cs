/*
 * Represents one window placed in a layout scheme: the owning scheme's ID, a blob of size and
 * position data, module and position strings, and a title-bar flag. LayoutSchemeWindowPropertyDAO
 * stores each one as a single row. LayoutProperty and ModuleControlUrl are not among the columns
 * that DAO reads or writes.
 */
using CaltaFen.ROL.Definitions;
using System;
namespace CaltaFen.ROL.PortalIndexModules.LayoutScheme
{
    [Serializable]
    public class LayoutSchemeWindowProperty : BaseDefine
    {
        /// <summary>
        /// LayoutScheme主键ID
        /// </summary>
        public int LayoutSchemeId { get; set; }

        /// <summary>
        /// 窗口大小位置属性
        /// </summary>
        public byte[] WindowProperty { get; set; }

        /// <summary>
        /// 窗体模块
        /// </summary>
        public string Module { get; set; }

        /// <summary>
        /// 位置
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 是否显示标题栏
        /// </summary>
        public bool ShowTitleBar { get; set; }

        /// <summary>
        /// 窗口属性
        /// </summary>
        public LayoutSchemeProperty LayoutProperty { get; set; }

        /// <summary>
        /// 模块URL
        /// </summary>
        public string ModuleControlUrl { get; set; }

        /// <summary>
        /// 对本对象进行检查，检查成功后，调用本方法实现内容补全；
        /// </summary>
        public override void CheckAndComplete()
        {
            // Checks the title as the other definitions do: non-empty and 1 to 255 characters
            // long.
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("文章检查错误", "文章标题", Title);
            DefinitionCheck.StringLenCheck("文章检查错误", "文章标题", 1, 255, Title);
        }
        /// <summary>
        /// 浅拷贝
        /// </summary>
        public void CopyFrom(LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            // Copies only the ID, scheme ID, WindowProperty, Module and Position. The byte array
            // is shared, not duplicated. Title, Order, ShowTitleBar, LayoutProperty and
            // ModuleControlUrl keep their old values.
            _ID = layoutSchemeWindowProperty._ID;
            LayoutSchemeId = layoutSchemeWindowProperty.LayoutSchemeId;
            WindowProperty = layoutSchemeWindowProperty.WindowProperty;
            Module = layoutSchemeWindowProperty.Module;
            Position = layoutSchemeWindowProperty.Position;
        }

    }
}
