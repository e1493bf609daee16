/*
 * Collects items that each carry a numeric value, sorts a chosen range of them by that value and
 * numbers them in sorted order, giving tied values a rank that depends on a numbering mode. Items
 * are added through either AddSortItem overload. Sort is then called on a range, and the resulting
 * No values are read back through Count and GetItem. SortNoComparer orders items by Value alone,
 * descending when Desc is set.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query.Common
{
    /// <summary>
    /// 排序数目记录
    /// </summary>
    public class SortNoItem
    {
        /// <summary>
        /// 行号
        /// </summary>
        public int RowNum { get; set; }
        /// <summary>
        /// 列号 
        /// </summary>
        public int ColNum { get; set; }
        /// <summary>
        /// 数值
        /// </summary>
        public double Value { get; set; }
        /// <summary>
        /// 索引号
        /// </summary>
        public int No { get; set; }
        /// <summary>
        /// 报表节点
        /// </summary>
        public LevelNode Node { get; set; }
    }
    /// <summary>
    /// 排序数目管理器
    /// </summary>
    public class SortNoManager
    {
        /// <summary>
        /// Holds items in insertion order until Sort reorders the requested range in place; GetItem
        /// indexes this list directly, so after sorting it returns items in ranked order.
        /// </summary>
        List<SortNoItem> m_SortItems = new List<SortNoItem>();
        QuerySortNoType m_series = QuerySortNoType.qsnt_SameOff;
        bool m_desc = true;
        /// <summary>
        /// series chooses how tied values are numbered in Sort; desc picks descending order, so
        /// with true the highest value receives No 1.
        /// </summary>
        public SortNoManager(QuerySortNoType series, bool desc)
        {
            m_series = series;
            m_desc = desc;
        }

        /// <summary>
        /// 增加排序元素
        /// </summary>
        /// <param name="item"></param>
        public void AddSortItem(SortNoItem item)
        {
             m_SortItems.Add(item);
        }

        /// <summary>
        /// 增加排序项元素
        /// </summary>
        /// <param name="colNum">列号</param>
        /// <param name="rowNum">行号</param>
        /// <param name="value">数值</param>
        /// <param name="node">节点</param>
        public void AddSortItem(int colNum, int rowNum, double value, LevelNode node)
        {
            var item = new SortNoItem();
            item.RowNum = rowNum;
            item.ColNum = colNum;
            item.Value = value;
            item.Node = node;

            AddSortItem(item);
        }

        /// <summary>
        /// 进行排序
        /// </summary>
        /// <param name="index">序号</param>
        /// <param name="count">数量</param>
        public void Sort(int index, int count)
        {
            // Only items index through index + count - 1 are sorted, and List.Sort throws if that
            // range lies outside the list. The sort is unstable, so items with equal values may
            // come out in any order.
            var Comparer = new SortNoComparer();
            Comparer.Desc = m_desc;
            m_SortItems.Sort(index, count, Comparer);
            var aNo = 1;
            var aCurRecordValue = (double)0;
            var aNexRecordValue = (double)0;
            var aCurSeriesNum = 1;
            // aNo is the number the current item receives, and aCurSeriesNum counts the equal
            // values seen so far in the current tie run. The last item compares with itself, so it
            // never starts a new run.
            for (var i = index; i < index + count; i++)
            {
                m_SortItems[i].No = aNo;
                aCurRecordValue = m_SortItems[i].Value;
                if (i < index + count - 1)
                {
                    aNexRecordValue = m_SortItems[i + 1].Value;
                }
                else
                {
                    aNexRecordValue = aCurRecordValue;
                }

                // Every item is numbered consecutively and ties are ignored: the values 9, 9, 7
                // get 1, 2, 3.
                if (m_series == QuerySortNoType.qsnt_SameNo)
                {
                    aNo = aNo + 1;
                }
                else if (m_series == QuerySortNoType.qsnt_SameOff)
                {
                    // Tied values share a number and the next distinct value skips past them: 9,
                    // 9, 7 gives 1, 1, 3, because at the second 9 aNo becomes 1 + 2.
                    if (aCurRecordValue == aNexRecordValue)
                    {
                        aCurSeriesNum = aCurSeriesNum + 1;
                    }
                    else
                    {
                        aNo = aNo + aCurSeriesNum;
                        aCurSeriesNum = 1;
                    }
                }
                else if (m_series == QuerySortNoType.qsnt_SameFrom)
                {
                    // Tied values share a number and the next distinct value takes the following
                    // one: 9, 9, 7 gives 1, 1, 2. Any mode other than these three leaves every
                    // item numbered 1.
                    if (aCurRecordValue != aNexRecordValue)
                    {
                        aNo = aNo + 1;
                    }
                }
            }

        }

        public int Count
        {
            get
            {
                return m_SortItems.Count;
            }
        }

        public SortNoItem GetItem(int index)
        {
            return m_SortItems[index];
        }
    }

    /// <summary>
    /// 比较器
    /// </summary>
    public class SortNoComparer : System.Collections.Generic.IComparer<SortNoItem>
    {
        public bool Desc
        {
            get;
            set;
        }
        /// <summary>
        /// Reference-equal items compare as 0 before Value is read. When Desc is false the order is
        /// ascending. Items whose Values are equal compare as 0.
        /// </summary>
        public int Compare(SortNoItem item1, SortNoItem item2)
        {
            if (item1 == item2)
            {
                return 0;
            }
            if (item1.Value > item2.Value)
            {
                if (Desc == false)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            if (item1.Value < item2.Value)
            {
                if (Desc == false)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            return 0;
        }
    }
}
