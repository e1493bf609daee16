/*
 * Aggregates per-table results of one synchronization run. DataCount,
 * SuccessfullyProcessedDataCount and ErrorCount are recomputed by summing over Details on every
 * read, so they follow later changes to the list or its entries.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    [Serializable]
    /// <summary>
    /// 同步处理结果类
    /// </summary>
    public class SynchResult
    {
        /// <summary>
        /// 构造一个同步处理结果对象实例
        /// </summary>
        public SynchResult()
        {
            // Details starts empty; its setter is internal, so only this assembly can replace the
            // list.
            Details = new List<SynchResultPreTable>();
        }

        #region 属性方法
        /// <summary>
        /// 数据总量
        /// </summary>
        public int DataCount
        {
            get
            {
                int count = 0;
                foreach (SynchResultPreTable tableResult in Details)
                {
                    count += tableResult.DataCount;
                }
                return count;
            }
        }

        /// <summary>
        /// 成功处理的数据量
        /// </summary>
        public int SuccessfullyProcessedDataCount
        {
            get
            {
                int count = 0;
                foreach (SynchResultPreTable tableResult in Details)
                {
                    count += tableResult.SuccessfullyProcessedDataCount;
                }
                return count;
            }
        }

        /// <summary>
        /// 各表的同步结果详细信息
        /// </summary>
        public List<SynchResultPreTable> Details { get; internal set; }

        private int _errorCount;

        /// <summary>
        /// 统计处理错误的数据量
        /// </summary>
        public int ErrorCount
        {
            get
            {
                // Reset on every read, so nothing is cached between calls. Example: tables with 2
                // and 3 error items give 5, and a table whose ErrorItems is null adds 0.
                _errorCount = 0;
                if (Details == null)
                {
                    return _errorCount;
                }
                foreach (SynchResultPreTable tableResult in Details)
                {
                    if (tableResult.ErrorItems != null)
                    {
                        _errorCount += tableResult.ErrorItems.Count;
                    }
                }
                return _errorCount;
            }
        }
        #endregion
    }
}
