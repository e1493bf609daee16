using System.Collections.Generic;

namespace CaltaFen.ROL.Query.DAO
{
    /// <summary>
    /// 查询样式数据块DAO接口
    /// </summary>
    public interface IQueryModalDAO
    {
        /// <summary>
        /// 区分设计期的数据(qpt_DesignTime)和运行期的临时数据(qpt_Runtime)
        /// </summary>
        QueryParamType ParamType { set; get; }

        /// <summary>
        /// 插入一个查询样式数据块
        /// </summary>
        /// <param name="modalDefine">查询样式数据块对象</param>
        /// <returns>查询样式数据块主键</returns>
        int InsertQueryModalDefine(QueryModalDefine modalDefine);
        /// <summary>
        /// 更新一个查询样式数据块
        /// </summary>
        /// <param name="modalDefine">查询样式数据块对象</param>
        void UpdateQueryModalDefine(QueryModalDefine modalDefine);

        /// <summary>
        /// 删除一个查询样式数据块
        /// </summary>
        /// <param name="modalId">查询样式数据块主键</param>
        void DeleteQeuryModalDefine(int modalId);

        /// <summary>
        /// 得到一个查询样式数据块
        /// </summary>
        /// <param name="modalId">查询样式数据块主键</param>
        /// <returns>查询样式数据块对象</returns>
        QueryModalDefine FindQueryModalById(int modalId);

        /// <summary>
        /// 得到所有查询样式数据块
        /// </summary>
        /// <returns>查询样式数据块的集合</returns>
        List<QueryModalDefine> GetAllQueryModalDefines(int funType);

        /// <summary>
        /// 交互两个查询样式数据块的顺序（升序和降序）
        /// </summary>
        /// <param name="modalId1">查询样式数据块的主键</param>
        /// <param name="modalId2">查询样式数据块的主键</param>
        void ExchangeQueryModal(int modalId1, int modalId2);

        /// <summary>
        /// Deletes every layout of the given function type, not one record.
        /// </summary>
        void DeleteAllQueryModalDefine(int funType);

        /// <summary>
        /// 得到指定组的查询样式数据块
        /// </summary>
        /// <param name="QueryModalGroupID">组的主键</param>
        /// <returns>查询样式数据块的集合</returns>
        List<QueryModalDefine> GetQueryModalByGroupID(int QueryModalGroupID, int funType);

        /// <summary>
        /// 得到根查询样式数据块
        /// </summary>
        /// <returns>查询样式数据块的集合</returns>
        List<QueryModalDefine> GetRootQueryModals(int funType);

        /// <summary>
        /// 通过条件得到查询 查询样式数据块
        /// </summary>
        /// <param name="QueryModalGroupID">组的主键</param>
        /// <returns>查询样式数据块的集合</returns>
        List<QueryModalDefine> GetQueryModalByCondition(int QueryModalGroupID, string title, int funType);

        /// <summary>
        /// Looks up layouts by title within one group and function type.
        /// </summary>
        List<QueryModalDefine> GetQueryModalByModalTitle(string title, int groupid,int funType);
    }
}
