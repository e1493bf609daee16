using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Query.DAO
{
    /// <summary>
    /// 查询行或列定义数据块DAO接口
    /// </summary>
    public interface IQueryDragDefineDAO
    {
        /// <summary>
        /// 区分设计期的数据(qpt_DesignTime)和运行期的临时数据(qpt_Runtime)
        /// </summary>
        QueryParamType ParamType { set; get; }

        /// <summary>
        /// 插入一个行或列定义数据块
        /// </summary>
        /// <param name="queryDragDefine">行或列定义数据块对象</param>
        /// <returns>行或列定义数据块主键</returns>
        int InsertQueryDragDefine(QueryDragDefine queryDragDefine);

        /// <summary>
        /// 根据块ID删除行或列定义数据块
        /// </summary>
        /// <param name="blockID">数据块主键</param>
        void DeleteQueryDragDefineByBlockID(int blockID);

        /// <summary>
        /// 根据块ID得到行或列定义数据块
        /// </summary>
        /// <param name="blockID">数据块主键</param>
        /// <returns>行或列定义数据块对象</returns>
        List<QueryDragDefine> QueryDragDefineByBlockID(int blockID);

        /// <summary>
        /// Updates stored row or column definitions of the given type under the given view with a
        /// new title; the results depend on ParamType.
        /// </summary>
        void UpdateQueryDragDefineByCaliber(Int32 viewID, QueryDragType type, String title);


    }
}
