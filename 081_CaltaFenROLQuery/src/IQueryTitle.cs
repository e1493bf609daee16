/*
 * Defines one title attached to a block by BlockId: its text, context and alignment, plus font
 * name, size and colour and four on/off style flags.
 */
namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 表格表头表尾表左表右定义
    /// </summary>
    public interface IQueryTitle
    {
        int Id { get; set; }

        string Title { get; set; }

        string Context { get; set; }

        QueryTitleAlign Align { get; set; }
       
        int BlockId { get; set; }

        string FontName { get; set; }

        int FontSize { get; set; }

        string FontColor { get; set; }

        bool FontUnderline { get; set; }

        bool FontStrikeOut { get; set; }

        bool FontBold { get; set; }

        bool FontItalic { get; set; }
    }
}
