/*
 * Reads a tab-separated text file into a grid of cells and writes such grids back out.
 * LoadTextFile sets up a GridTextLoader and sends every item it reports through OnDataItemLoaded
 * into a new TextRowManager, keyed by column and row. Row 0 holds the header names. The getters
 * read from that manager, so LoadTextFile must run first or they fail on a null manager.
 * SaveTextToFile does not depend on loaded state: it writes one header line followed by one line
 * per row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.ParamIO.TextManager
{
    public class TextFileLoader
    {
        static private string _tabChar = "\t";
        static private string m_RowSeperatorChars = "\n\r";

        private com.miletra.text.GridTextLoader _loader;
        private TextRowManager _textMan;
        public TextFileLoader()
        {

        }

        public void LoadTextFile(String fileName)
        {
            // The loader and the manager are rebuilt on every call, so a second load discards all
            // cells of the first rather than merging with them.
            _loader = new com.miletra.text.GridTextLoader();
            _loader.ColSeperator = '\t';
            _loader.ItemQuoteMark = '\0';
            // The handler is attached before loading so that every reported item reaches the new
            // manager.
            _loader.OnDataItemLoaded += new com.miletra.text.DataItemLoadedEvent(DataItemLoadedEvent);
            _textMan = new CaltaFen.ROL.ParamIO.TextManager.TextRowManager();

            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read))
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fs, Encoding.Default))
                {
                    try
                    {
                        _loader.loadDataThenClose(sr);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }


            }
        }

        public void SaveTextToFile(String fileName, System.Collections.Generic.List<System.Collections.Generic.List<string>> rows, System.Collections.Generic.List<string> colNames)
        {
            // An existing file is deleted first, so the output replaces it entirely instead of
            // overwriting only its leading bytes and leaving old text behind.
            if (System.IO.File.Exists(fileName))
            {
                System.IO.File.Delete(fileName);
            }
            // 先保存表头
            // 再保存数据

            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fs, Encoding.Default))
                {
                    var builder = new StringBuilder();
                    builder.Length = 0;
                    // Cells are joined with a tab and written as they are, with no quoting; for
                    // colNames "A","B" the first line is "A\tB".
                    builder.Append(string.Join(_tabChar, colNames.ToArray()));
                    sw.WriteLine(builder);
                    // 写入记录
                    foreach (var row in rows)
                    {
                        // The shared builder is emptied before each row so text from earlier rows
                        // does not carry over.
                        builder.Length = 0;
                        builder.Append(string.Join(_tabChar, row.ToArray()));
                        sw.WriteLine(builder);
                    }
                }
            }
        }

        private void DataItemLoadedEvent(object sender, int colNum, int rowNum, string dataItem)
        {
            TextCell sb = new TextCell();
            sb.Col = colNum;
            sb.Row = rowNum;
            sb.Data = dataItem;
            _textMan.AddItem(colNum, rowNum, sb);
        }

        public string GetCell(int col, int row)
        {
            TextCell ttext = _textMan.GetItem(col, row);
            if (ttext == null) return "";
            return ttext.Data;
        }

        public string GetCell(string colKey, int row)
        {
            // The key is upper-cased before lookup, so it matches only header text that was stored
            // in upper case.
            TextCell ttext = _textMan.GetItem(colKey.ToUpper(), row);
            if (ttext == null) return "";
            return ttext.Data;
        }

        public int GetRowCount()
        {
            // This is the largest row index the manager has seen, not a count of rows: with rows 0
            // to 3 loaded it returns 3.
            return _textMan.RowCount;
        }

        public int GetColCount()
        {
            // Likewise the largest column index seen: columns 0 to 4 give 4.
            return _textMan.ColCount;
        }


        /// <summary>
        /// 清空表格
        /// </summary>
        public void Clear()
        {
            _textMan.clearAll();
        }

        /// <summary>
        /// 获取一行的所有数据
        /// </summary>
        public System.Collections.Generic.List<string> GetRowDatas(int row)
        {
            return this._textMan.GetRowDatas(row);
        }

        /// <summary>
        /// 通过Key获取数据
        /// 用于多列拼接的Key
        /// </summary>
        public System.Collections.Generic.List<string> GetRowDatasByKey(System.Collections.Generic.List<string> colNames, string rowkey)
        {
            return this._textMan.GetRowDatasByKey(colNames, rowkey);
        }

    }
}
