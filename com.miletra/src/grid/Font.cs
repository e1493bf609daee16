/*
 * Holds a font description as plain properties. A new font gets the default name and size 9, with
 * Color 0 and every style flag off.
 */
using System;

namespace com.miletra.grid
{
    /// <summary>
    /// 表格与打印标签的字体：名称、字号（磅）与样式。新建的字体为宋体 9 磅、无样式。
    /// </summary>
    [Serializable]
    public class Font
    {
        public Font()
        {
            Name = "宋体";
            Size = 9;
        }

        public string Name { get; set; }

        public int Size { get; set; }

        /// <summary>字体颜色（RGB 数值）。</summary>
        public int Color { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public bool Underline { get; set; }

        public bool Strikeout { get; set; }
    }
}
