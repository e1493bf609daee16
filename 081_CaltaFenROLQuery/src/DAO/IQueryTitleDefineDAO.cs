using System.Collections.Generic;

namespace CaltaFen.ROL.Query.DAO
{
    /// <summary>
    /// 头部容器数据块DAO接口
    /// </summary>
    public interface IQueryTitleDefineDAO
    {
        /// <summary>
        /// 区分设计期的数据(qpt_DesignTime)和运行期的临时数据(qpt_Runtime)
        /// </summary>
        QueryParamType ParamType { set; get; }

        /// <summary>
        /// 插入一个头部容器数据块
        /// </summary>
        /// <param name="queryTitleDefine">头部容器数据块对象</param>
        /// <returns>头部容器数据块主键</returns>
        int InsertQueryTitleDefine(QueryTitleDefine queryTitleDefine);

        /// <summary>
        /// 根据块ID得到头部容器数据块
        /// </summary>
        /// <param name="blockID">数据块主键</param>
        /// <returns>头部容器数据块对象</returns>
        List<QueryTitleDefine> FindQueryTitleDefineByBlockID(int blockID);

        /// <summary>
        /// 根据块ID删除头部容器数据块
        /// </summary>
        /// <param name="blockID">数据块主键</param>
        void DeleteQueryTitleDefineByBlockID(int blockID);
    }
}
