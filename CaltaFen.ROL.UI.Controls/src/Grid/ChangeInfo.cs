/*
 * A serializable holder of one change; it has no behaviour, and ChangeInfoType tells which kind of
 * change it is.
 */
using System;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 页面送回的一项增量改动（incrementFromData 的一项）：区域号（Reg）、浮动行的键（FKey）、
    /// 数据链接号（Lid）、新值与显示文本（Value、Title），插入行时的位置（RowIndex）。
    /// </summary>
    [Serializable]
    public class ChangeInfo
    {
        public ChangeInfoType ChangeInfoType { get; set; }

        /// <summary>区域号</summary>
        public string Reg { get; set; }

        /// <summary>浮动行的键；固定区域的改动为空</summary>
        public string FKey { get; set; }

        /// <summary>数据链接号</summary>
        public string Lid { get; set; }

        public string Value { get; set; }

        /// <summary>显示文本；为空时取 Value</summary>
        public string Title { get; set; }

        /// <summary>插入行的位置</summary>
        public int RowIndex { get; set; }
    }
}
