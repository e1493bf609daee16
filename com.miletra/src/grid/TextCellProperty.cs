/*
 * Base cell property whose four conversions return their input unchanged; subclasses such as
 * NumberCellProperty override them and read their settings from the shared property field.
 */
using System;

namespace com.miletra.grid
{
    /// <summary>
    /// 文本单元格的属性：数据原样显示、原样编辑。
    /// </summary>
    public class TextCellProperty : TextCellPropertyIntf
    {
        protected readonly CellDataProperty property;

        public TextCellProperty(CellDataProperty property)
        {
            // A null argument is replaced by a new CellDataProperty, so subclasses can use the
            // property field without null checks.
            this.property = property ?? new CellDataProperty();
        }

        public virtual string getShowText(string value)
        {
            return value;
        }

        public virtual string getEditText(string value)
        {
            return value;
        }

        public virtual string parseShowText(string showText)
        {
            return showText;
        }

        public virtual string parseEditText(string editText)
        {
            return editText;
        }
    }
}
