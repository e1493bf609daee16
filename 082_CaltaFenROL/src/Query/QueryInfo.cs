using System;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 查询模板的服务设置（SYS_QueryService 的一行）：汇总设置、空间范围、条件表达式等。
    /// </summary>
    [Serializable]
    public class QueryInfo : IQueryInfo
    {
        /// <summary>
        /// 对应的查询模板
        /// </summary>
        public int ModalId { get; set; }

        /// <summary>
        /// 汇总设置
        /// </summary>
        public bool Setting { get; set; }

        /// <summary>
        /// 是否可以改变空间范围
        /// </summary>
        public bool CanChangerange { get; set; }

        /// <summary>
        /// 条件表达式
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// 空间范围
        /// </summary>
        public string Range { get; set; }

        /// <summary>
        /// 关联的任务组
        /// </summary>
        public int[] TaskIds { get; set; }

        /// <summary>
        /// 数据区域
        /// </summary>
        public string DataArea { get; set; }

        /// <summary>
        /// 条件拖放区（设计器用）
        /// </summary>
        public QueryDragDefine[] ConditionDrags { get; set; }

        /// <summary>
        /// 任务ID以 separator 连接成空间范围的文本，如 joinIntArray(";", {3, 5}) 得 "3;5"
        /// </summary>
        public static string joinIntArray(string separator, int[] values)
        {
            return values == null ? string.Empty : string.Join(separator, Array.ConvertAll(values, v => v.ToString()));
        }

        /// <summary>
        /// joinIntArray(";", ...) 的逆：空间范围文本中以“;”或“,”分开的任务ID，空文本得空数组
        /// </summary>
        public static int[] toIntArray(string range)
        {
            if (string.IsNullOrEmpty(range))
            {
                return new int[0];
            }
            return Array.ConvertAll(range.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries), s => int.Parse(s.Trim()));
        }
    }
}
