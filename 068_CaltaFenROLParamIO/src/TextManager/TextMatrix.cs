/*
 * Holds a grid of text as a list of rows, each row a StringList of cell strings. TextMatrix
 * resizes its row list, reads and writes single cells, and converts whole rows to and from
 * delimited text. StringList supplies the growable row and its joined text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.text;

namespace CaltaFen.ROL.ParamIO.TextManager
{
    public class StringList
    {
        public StringList()
        {
            this.Items = new List<string>();
        }
        public int Count
        {
            get { return this.Items.Count; }
        }

        public string LineBreak { get; set; }
        public List<string> Items { get; set; }

        public string Text
        {
            // Appends LineBreak after every item, then trims trailing copies of its first
            // character; items "a","b","" with "\t" give "a\tb\t\t", trimmed to "a\tb".
            get
            {
                string returns = "";
                for (int i = 0; i < this.Items.Count; i++)
                {
                    returns += this.Items[i] + (string.IsNullOrEmpty(this.LineBreak) ? "" : this.LineBreak);
                }
                if (!string.IsNullOrEmpty(this.LineBreak))
                {
                    return returns.TrimEnd(this.LineBreak[0]);
                }
                return returns;
            }
        }
        public void Add(string value)
        {
            this.Items.Add(value);
        }
        public void SetValue(int index, string value)
        {
            // Writing past the end pads with empty strings first, so SetValue(3, "x") on an empty
            // list yields "", "", "", "x".
            while (index >= this.Items.Count)
            {
                this.Items.Add("");
            }

            this.Items[index] = value;
        }
    }

    public class TextMatrix
    {
        private int _colCount = 0;

        /// <summary>
        /// Entries are StringList objects stored as object, so every access casts them back.
        /// </summary>
        private System.Collections.Generic.List<object> _rows = new System.Collections.Generic.List<object>();

        public int ColCount
        {
            get
            {
                return _colCount;
            }
            set
            {
                _colCount = value;
            }
        }

        public string Sep { get; set; }

        public int RowCount
        {
            get
            {
                return _rows.Count;
            }
            set
            {
                if (RowCount == value)
                {
                    // 行数未变化，不用修正
                    return;
                }
                StringList sl = null;

                // Shrinking drops rows from the end; growing appends rows pre-filled with ColCount
                // empty strings, so existing rows keep their contents either way.
                while (RowCount > value)
                {
                    // 行数减少
                    _rows.RemoveAt(_rows.Count - 1);
                }
                while (RowCount < value)
                {
                    // 行数增加
                    sl = new StringList();
                    while (sl.Count < this._colCount)
                    {
                        sl.Add("");
                    }
                    _rows.Add(sl);
                }
            }
        }

        public string GetRowTexts(int index, string delimiter)
        {
            StringList sl = (StringList)_rows[index];
            // The delimiter is stored on the row itself before its Text is built.
            sl.LineBreak = delimiter;
            return sl.Text;
        }

        public void SetRowTexts(int index, string delimiter, string value)
        {
            // Each split part is written to the matching column of an existing row; columns beyond
            // the parts keep their old values, and an index past RowCount throws from the list
            // indexer.
            string[] sl = StringHelper.StringToStrArray(value, delimiter);
            for (int i = 0; i < sl.Length; i++)
            {
                SetCellValue(i, index, sl[i]);
            }
        }

        /// <summary>
        /// 读取单行某单元格值
        /// </summary>
        public string GetCellValue(int aCol, int aRow)
        {
            // Unlike SetCellValue this does not pad, so a column beyond the row's length throws.
            return ((StringList)_rows[aRow]).Items[aCol];
        }

        /// <summary>
        /// 设置单行单个值
        /// </summary>
        public void SetCellValue(int aCol, int aRow, string value)
        {
            ((StringList)_rows[aRow]).SetValue(aCol, value);
        }

    }
}
