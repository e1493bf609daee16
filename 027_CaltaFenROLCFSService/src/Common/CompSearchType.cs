using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 单位查找方式
    /// </summary>
    public enum CompSearchType
    {
        /// <summary>
        /// 公式查找
        /// </summary>
        [Description("公式查找")]
        Formula,
        /// <summary>
        /// 树形查找
        /// </summary>
        [Description("树形查找")]
        Tree
    }
}
