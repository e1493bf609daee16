using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 合并单元格信息
    /// </summary>
    [Serializable]
    public class QueryMergeCell
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public QueryMergeCell()
        { 
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 列号
        /// </summary>
        public int Col { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }
    }
    /// <summary>
    /// 合并单元信息，目前只需要单元名 执行执行值的计算
    /// </summary>
    [Serializable]
    public class QueryMergeCells
    {
        /// <summary>
        /// Cells returns a copy, so changes to that array do not reach the list, while MergeCells
        /// exposes the live list.
        /// </summary>
        private List<QueryMergeCell> _cells = new List<QueryMergeCell>();
        /// <summary>
        /// 顶边位置
        /// </summary>
        public int Top { get; set; }

        /// <summary>
        /// 左边位置
        /// </summary>
        public int Left { get; set; }

        /// <summary>
        /// 底边位置
        /// </summary>
        public int Bottom { get; set; }

        /// <summary>
        /// 右边位置
        /// </summary>
        public int Right { get; set; }

        /// <summary>
        /// 单元数组
        /// </summary>
        public QueryMergeCell[] Cells
        {
            get
            {
                return _cells.ToArray();
            }
            set
            {
                // Assigning null to Cells throws after the list has been cleared.
                _cells.Clear();
                for (var i = 0; i < value.Length; i++)
                {
                    _cells.Add(value[i]);
                }
            }
        }

        /// <summary>
        /// 单元数组
        /// </summary>
        public List<QueryMergeCell> MergeCells
        {
            get
            {
                return _cells;
            }
            set
            {
                _cells = value;
            }
        }

        /// <summary>
        /// 增加合并单元格
        /// </summary>
        /// <param name="cell"></param>
        public void Add(QueryMergeCell cell)
        {
            _cells.Add(cell);
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            _cells.Clear();
        }
    }
    [Serializable]
    public class QueryMergeList
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public QueryMergeList()
        {
        }

        private List<QueryMergeCells> _mergeCells = new List<QueryMergeCells>();

        /// <summary>
        /// 单元列表
        /// </summary>
        public List<QueryMergeCells> CellList
        {
            get
            {
                return _mergeCells;
            }
            set
            {
                _mergeCells = value;
            }
        }

        /// <summary>
        /// 增加单元
        /// </summary>
        /// <param name="cells"></param>
        public void Add(QueryMergeCells cells)
        {
            _mergeCells.Add(cells);
        }

        /// <summary>
        /// 删除单元
        /// </summary>
        /// <param name="L"></param>
        /// <param name="T"></param>
        /// <param name="R"></param>
        /// <param name="B"></param>
        public void delete(int L, int T, int R, int B)
        {
            // Only the first area with all four bounds equal is removed; the break stops the loop
            // right after the removal, because enumerating a List after changing it throws.
            foreach (var cell in _mergeCells)
            {
                if (cell.Left == L && cell.Top == T && cell.Right == R && cell.Bottom == B)
                {
                    _mergeCells.Remove(cell);
                    break;
                }
            }
        }
    }
}
