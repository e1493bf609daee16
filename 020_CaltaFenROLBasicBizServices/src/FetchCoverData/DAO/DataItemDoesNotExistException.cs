/*
 * Thrown when a required column of a read record holds no value. The message embeds the column
 * name, and ItemName keeps it for callers.
 */
using System;

namespace CaltaFen.ROL.BasicBizServices.FetchCoverData.DAO
{
    /// <summary>
    /// 读到的记录中缺少必需的数据项（列值为空）。
    /// </summary>
    [Serializable]
    public class DataItemDoesNotExistException : Exception
    {
        public DataItemDoesNotExistException(string itemName)
            : base(string.Format("数据项【{0}】不存在。", itemName))
        {
            this.ItemName = itemName;
        }

        /// <summary>缺少的数据项（列名）</summary>
        public string ItemName { get; private set; }
    }
}
