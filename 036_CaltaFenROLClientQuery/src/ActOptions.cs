using System;

namespace CaltaFen.ROL.Client.Query
{
    /// <summary>
    /// 表格操作选项（AxJQGridView.ActOptions 的位）
    /// </summary>
    [Flags]
    public enum ActOptions
    {
        /// <summary>
        /// 用方向键移动单元格
        /// </summary>
        OP_USEKEY_FOR_MOVECELL = 0x0020,

        /// <summary>
        /// 行高可调并自动适应（同 0x0800 行缩放位）
        /// </summary>
        OP_ROW_SIZEABLE_AUTOSIZE = 0x0800
    }
}
