/*
 * Serializable node of the form selector's group tree. Each group carries display data (codes,
 * titles, prefix and suffix, colours, icon class) plus its own forms, and nests further groups
 * through Groups.
 */
using System;
using CaltaFen.Library;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.DataInput.FormSelector
{
    [Serializable]
    public class FormGroupItem
    {
        public Int32 GroupId { set; get; }

        public String Code { get; set; }
        /// <summary>
        /// 报表组编码
        /// </summary>
        public String SerialNumber { set; get; }

        public String Title { get; set; }
        /// <summary>
        /// 报表组副标题
        /// </summary>
        public String SubTitle { set; get; }

        /// <summary>
        /// 标题图标CSS类
        /// </summary>
        public String ImageCss { get; set; }

        /// <summary>
        /// 标题前缀
        /// </summary>
        public String TitlePrefix { get; set; }

        /// <summary>
        /// 标题后缀
        /// </summary>
        public String TitleSuffix { get; set; }

        /// <summary>
        /// 字体颜色
        /// </summary>
        public String FontColor { get; set; }

        /// <summary>
        /// 报表组背景颜色
        /// </summary>
        public String BackgroundColor { get; set; }

        /// <summary>
        /// Visibility flag of the group, kept under this spelling.
        /// </summary>
        public Boolean Visuable { set; get; }

        public FormItem[] Forms { set; get; }

        /// <summary>
        /// Child groups have the same type, so the tree can be any depth and is walked recursively.
        /// </summary>
        public FormGroupItem[] Groups { set; get; }
    }
}
