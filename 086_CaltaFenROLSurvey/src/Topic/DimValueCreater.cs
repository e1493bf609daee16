/*
 * Tracks which row numbers and column letters a topic's controls already use, and hands out unused
 * ones. The constructor splits each existing control's dimension at its first digit: the letters
 * go to the column set and the rest to the row set. It also notes whether any control has a
 * positive LinkId. NewRowDim and NewColDim then search upward from their last counters for a value
 * not in the sets, record it and return it, so repeated calls never hand out the same value twice.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.Survey.Common;

namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 题目使用维度统计和计算器
    /// </summary>
    internal class DimValueCreater
    {
        //大写A字母的Unicode码
        private const int _charStart = 65;

        /// <summary>
        /// 是否有数据源ID
        /// </summary>
        public bool HasLinkId { get; private set; }

        /// <summary>
        /// 当前行数
        /// </summary>
        public int RowCount
        {
            get
            {
                return _rowDimFinder.Count;
            }
        }
        /// <summary>
        /// 当前列数
        /// </summary>
        public int ColCount
        {
            get
            {
                return _colDimFinder.Count;
            }
        }

        #region 数据

        /// <summary>
        /// 存储所有行的索引字典
        /// </summary>
        private HashSet<string> _rowDimFinder = new HashSet<string>();

        /// <summary>
        /// 存储所有列的索引
        /// </summary>
        private HashSet<string> _colDimFinder = new HashSet<string>();

        #endregion

        /// <summary>
        /// 上次创建的行
        /// </summary>
        private int _lastRow = 1;

        /// <summary>
        /// 上次创建的列
        /// </summary>
        private int _lastCol = 1;


        public DimValueCreater(IEnumerable<ICtrlBase> controls)
        {
            if (controls != null)
            {
                foreach (var c in controls)
                {
                    if (c.LinkId > 0)
                    {
                        HasLinkId = true;
                    }
                    AddDimValue(c.Dimension);
                }
            }
        }

        /// <summary>
        /// 添加到维度中
        /// </summary>
        /// <param name="dimValue">维度值</param>
        private void AddDimValue(string dimValue)
        {
            int index = 0;
            // Example: "AB12" adds column "AB" and row "12"; a dimension with no digit adds
            // nothing, and one starting with a digit adds an empty column.
            foreach (char c in dimValue)
            {
                if (char.IsNumber(c))
                {
                    _colDimFinder.Add(dimValue.Substring(0, index));
                    _rowDimFinder.Add(dimValue.Substring(index));
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// 创建新的值
        /// </summary>
        /// <param name="rowDim">行值</param>
        /// <param name="colDim">列值</param>
        /// <returns>新值</returns>
        public string NewDimValue(string rowDim, string colDim)
        {
            return colDim + rowDim;
        }

        /// <summary>
        /// 产生一个新的维度值
        /// </summary>
        /// <returns>新的维度值</returns>
        public string NewRowDim()
        {
            // Searches from _lastRow for the first number not yet used: with rows "1" and "2"
            // taken, the first call returns "3". The value is added to the set, so the next call
            // returns at least "4".
            while (_rowDimFinder.Contains(_lastRow.ToString()))
            {
                _lastRow++;
            }
            _rowDimFinder.Add(_lastRow.ToString());
            return _lastRow.ToString();
        }

        /// <summary>
        /// 产生一个新的维度值
        /// </summary>
        /// <returns>新的维度值</returns>
        public string NewColDim()
        {
            while (_colDimFinder.Contains(Num2CharNum(_lastCol)))
            {
                _lastCol++;
            }
            string dim = Num2CharNum(_lastCol);
            _colDimFinder.Add(dim);
            return dim;
        }

        /// <summary>
        /// Converts a 1-based number to letters in bijective base 26: 1 gives "A", 26 gives "Z",
        /// and 27 gives "AA" (26 % 26 = 0 gives "A", then 26 / 26 = 1 gives another "A"); zero or a
        /// negative number gives an empty string.
        /// </summary>
        private string Num2CharNum(int intValue)
        {
            string chStr = string.Empty;
            while (intValue > 0) //大于0循环
            {
                intValue--;
                chStr = ((char)(intValue % 26 + _charStart) + chStr);
                intValue = intValue / 26;
            }
            return chStr;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Only the counters go back to 1; the sets keep every value already used, so later
            // calls still skip those values.
            _lastRow = 1;
            _lastCol = 1;
        }
    }
}
