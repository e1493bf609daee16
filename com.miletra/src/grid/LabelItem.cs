/*
 * Holds one print label's settings. The constructor sets Name and Expression to empty strings and
 * Font to a new Font, so a fresh label has no null text or font, while Position and PrintScope
 * start at 0.
 */
using System;

namespace com.miletra.grid
{
    /// <summary>
    /// 一个打印标签：名称、表达式（标签文本，其中的 {...} 在打印时求值）、字体、位置与打印范围。
    /// 位置按 3 个一组：同一组中依次为左、中、右（如 0/1/2 为上方第一排，3/4/5 为上方第二排）。
    /// </summary>
    [Serializable]
    public class LabelItem
    {
        public LabelItem()
        {
            Name = "";
            Expression = "";
            Font = new Font();
        }

        public string Name { get; set; }

        public string Expression { get; set; }

        public Font Font { get; set; }

        public int Position { get; set; }

        /// <summary>打印范围（0 为每页都打印）。</summary>
        public int PrintScope { get; set; }
    }
}
