using CaltaFen.Framework;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Query.DataAccess;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 类型
    /// </summary>
    public enum QueryTableType
    {
        /// <summary>
        /// 分组
        /// </summary>
        qt_QueryModalGroup,
        /// <summary>
        /// 分栏
        /// </summary>
        qt_QueryModalDefine,
        /// <summary>
        /// 分服务
        /// </summary>
        qt_QueryService,
        /// <summary>
        /// 加权
        /// </summary>
        qt_QueryDragDefine,
        /// <summary>
        /// Title
        /// </summary>
        qt_QueryTitleDefine,
        /// <summary>
        /// 区块
        /// </summary>
        qt_QueryBlock,
        /// <summary>
        /// 层级
        /// </summary>
        qt_QueryLevel,
        /// <summary>
        /// 分表
        /// </summary>
        qt_QueryDataLink,
        /// <summary>
        /// 枚举
        /// </summary>
        qt_QuerySelectItem,
        /// <summary>
        /// 注意事项
        /// </summary>
        qt_QueryCaution,
        /// <summary>
        /// 口径
        /// </summary>
        qt_Caliber,
        /// <summary>
        /// 口径节点
        /// </summary>
        qt_CaliberItem,
        /// <summary>
        /// 口径分组
        /// </summary>
        qt_CaliberGroup,
        QueryBlock = qt_QueryBlock,
    }
}
