using System.Collections.Generic;
using CaltaFen.ROL.Query.Common;

namespace CaltaFen.ROL.Query.DAO
{
    /// <summary>
    /// 查询数据块DAO接口
    /// </summary>
    public interface IQueryServiceDAO
    {
        /// <summary>
        /// 插入一个查询数据块
        /// </summary>
        /// <param name="info">查询数据块对象</param>
        /// <returns>查询数据块主键</returns>
        int InsertQueryService(IQueryInfo info);

        /// <summary>
        /// 更新一个查询数据块
        /// </summary>
        /// <param name="info">查询数据块对象</param>
        void UpdateQueryService(IQueryInfo info);

        /// <summary>
        /// 查询一个查询数据块
        /// </summary>
        /// <param name="modalID">查询样式数据块主键</param>
        /// <returns>查询数据块对象</returns>
        IQueryInfo FindQueryServiceByModalID(int modalID);

        /// <summary>
        /// 删除一个查询数据块
        /// </summary>
        /// <param name="modalID">查询样式数据块主键</param>
        void DeleteQueryServiceByModalIDD(int modalID);

        /// <summary>
        /// 得到所有查询数据块
        /// </summary>
        /// <returns>查询数据块的集合</returns>
        List<IQueryInfo> GetQueryServices();
    }
}
