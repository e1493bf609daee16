/*
 * Parses delimited text character by character and raises OnDataItemLoaded once for each item with
 * its column and row. A small state machine tracks whether it is inside a quoted item and whether
 * the current row has content. One shared StringBuilder collects the current item and is cleared
 * after each event. Blank lines do not advance the row count, so rows are numbered by content.
 * loadDataThenClose wraps loadData and always closes the reader.
 */
using System.IO;
using System.Text;

namespace com.miletra.text
{
    /// <summary>
    /// 读取分隔符文本表格：列之间用 ColSeperator，行之间用 RowSeperatorChars 中的任一字符（连续的行分隔符
    /// 算一个，空行被跳过）。以 ItemQuoteMark 括起的数据项可以含分隔符，其中连写两个引号表示引号本身；
    /// ItemQuoteMark 为 '\0' 时不处理引号。每读出一项触发 OnDataItemLoaded。
    /// </summary>
    public class GridTextLoader
    {
        /// <summary>
        /// The defaults are tab-separated columns, double-quote quoting, and either CR or LF as a
        /// row break.
        /// </summary>
        public GridTextLoader()
            : this('\t', '"', "\n\r")
        {
        }

        public GridTextLoader(char colSeperator, char itemQuoteMark, string rowSeperatorChars)
        {
            ColSeperator = colSeperator;
            ItemQuoteMark = itemQuoteMark;
            RowSeperatorChars = rowSeperatorChars;
        }

        public char ColSeperator { get; set; }

        public char ItemQuoteMark { get; set; }

        public string RowSeperatorChars { get; set; }

        public event DataItemLoadedEvent OnDataItemLoaded;

        /// <summary>读取全部文本</summary>
        public void loadData(TextReader reader)
        {
            StringBuilder item = new StringBuilder();
            int row = 0, col = 0;
            bool quoted = false, rowHasData = false;
            int ch;
            while ((ch = reader.Read()) >= 0)
            {
                char c = (char)ch;
                // Inside quotes, separators and row breaks are kept as text, and only a quote mark
                // can end the quoted part.
                if (quoted)
                {
                    if (c == ItemQuoteMark)
                    {
                        // Two quote marks in a row stand for one literal quote, e.g. "a""b" yields
                        // a"b.
                        if (reader.Peek() == ItemQuoteMark)
                        {
                            reader.Read();
                            item.Append(c);
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        item.Append(c);
                    }
                }
                else if (ItemQuoteMark != '\0' && c == ItemQuoteMark && item.Length == 0)
                {
                    quoted = true;
                    rowHasData = true;
                }
                else if (c == ColSeperator)
                {
                    // The item is raised before the column advances, so the first item of a row is
                    // column 0.
                    Raise(col++, row, item);
                    rowHasData = true;
                }
                else if (RowSeperatorChars != null && RowSeperatorChars.IndexOf(c) >= 0)
                {
                    // For CR LF, the CR ends the row and the LF finds an empty, unmarked row and
                    // is skipped. Blank lines are skipped the same way without advancing row.
                    if (rowHasData || item.Length > 0)
                    {
                        Raise(col, row, item);
                        row++;
                    }
                    col = 0;
                    rowHasData = false;
                }
                else
                {
                    item.Append(c);
                    rowHasData = true;
                }
            }
            // The last item is raised even when the text does not end with a row break.
            if (rowHasData || item.Length > 0)
                Raise(col, row, item);
        }

        /// <summary>读取全部文本后关闭 reader</summary>
        public void loadDataThenClose(TextReader reader)
        {
            try
            {
                loadData(reader);
            }
            finally
            {
                // The reader is closed in finally, so it is closed even when parsing or an event
                // handler throws.
                reader.Close();
            }
        }

        private void Raise(int col, int row, StringBuilder item)
        {
            DataItemLoadedEvent handler = OnDataItemLoaded;
            if (handler != null)
                handler(this, col, row, item.ToString());
            // Clearing the shared buffer here starts the next item empty; the handler receives its
            // own string copy.
            item.Length = 0;
        }
    }
}
