/*
 * Holds the counts for one table in a synchronization run: total rows, successfully processed rows
 * and error item strings. SynchResult sums the number of error items into its ErrorCount.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    [Serializable]
    /// <summary>
    /// 每张表的处理结果信息
    /// </summary>
    public class SynchResultPreTable
    {
        /// <summary>
        /// 构造每张表的处理结果信息
        /// </summary>
        public SynchResultPreTable(string tableName)
            : this(tableName, 0, 0)
        {
        }

        /// <summary>
        /// 构造每张表的处理结果信息
        /// </summary>
        public SynchResultPreTable(string tableName, int dataCount, int successfullyProcessedDataCount)
        {
            // TableCode takes the tableName argument unchanged.
            TableCode = tableName;
            DataCount = dataCount;
            SuccessfullyProcessedDataCount = successfullyProcessedDataCount;
            // Starts as an empty list, but the public setter lets callers replace it, including
            // with null.
            ErrorItems = new List<string>();
        }

        #region 属性方法
        /// <summary>
        /// 表的标识
        /// </summary>
        public string TableCode { get; internal set; }

        /// <summary>
        /// 表格中的数据总量
        /// </summary>
        public int DataCount { get; internal set; }

        /// <summary>
        /// 表格中成功处理的数据量
        /// </summary>
        public int SuccessfullyProcessedDataCount { get; internal set; }

        /// <summary>
        /// 表格中的错误数据条目
        /// </summary>
        public List<string> ErrorItems { get; set; }

        /// <summary>
        /// 向数据量计数中添加
        /// </summary>
        /// <param name="num">要添加到已记录的数量中的数据</param>
        public void AddDataCount(int num)
        {
            // Accumulates without any bounds check. Example: constructed with (T, 10, 8), a call
            // to AddDataCount(5) gives 15, and a negative num lowers the count.
            DataCount += num;
        }

        /// <summary>
        /// 向已成功处理的数据量添加指定数量数据
        /// </summary>
        /// <param name="num">已处理的数据</param>
        public void AddSuccessfulDataCount(int num)
        {
            SuccessfullyProcessedDataCount += num;
        }
        #endregion
    }
}
