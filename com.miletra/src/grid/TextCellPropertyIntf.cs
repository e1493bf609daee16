/*
 * The get methods turn stored data into display or edit text; the parse methods turn that text
 * back into stored data.
 */
namespace com.miletra.grid
{
    /// <summary>
    /// 文本单元格的属性：显示文本与编辑文本即单元格的数据。
    /// </summary>
    public interface TextCellPropertyIntf
    {
        string getShowText(string value);

        string getEditText(string value);

        string parseShowText(string showText);

        string parseEditText(string editText);
    }
}
