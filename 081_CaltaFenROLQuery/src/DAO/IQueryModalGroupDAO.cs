using System.Collections.Generic;

namespace CaltaFen.ROL.Query.DAO
{
    /// <summary>
    /// 查询组数据块DAO接口
    /// </summary>
    public interface IQueryModalGroupDAO
    {
        /// <summary>
        /// 区分设计期的数据(qpt_DesignTime)和运行期的临时数据(qpt_Runtime)
        /// </summary>
        QueryParamType ParamType { set; get; }

        /// <summary>
        /// 插入一个查询组数据块
        /// </summary>
        /// <param name="queryModalGroup">查询组数据块对象</param>
        /// <returns>查询组数据块主键</returns>
        int InsertQueryModalGroup(QueryModalGroup queryModalGroup);

        /// <summary>
        /// 更新一个查询组数据块
        /// </summary>
        /// <param name="queryModalGroup">查询组数据块对象</param>
        void UpdateQueryModalGroup(QueryModalGroup queryModalGroup);

        /// <summary>
        /// 删除一个查询组数据块
        /// </summary>
        /// <param name="queryModalGroupID">查询组数据块主键</param>
        void DeleteQuerModalGroup(int queryModalGroupID);

        /// <summary>
        /// 查询一个查询组数据块
        /// </summary>
        /// <param name="modalGroupID">查询组数据块主键</param>
        /// <returns>查询组数据块对象</returns>
        QueryModalGroup FindModalGroupById(int modalGroupID);

        /// <summary>
        /// 通过条件得到查询组数据块
        /// </summary>
        /// <param name="funType">数据块类型</param>
        /// <returns>查询组数据块的集合</returns>
        List<QueryModalGroup> GetRootQueryModalGroups(int funType);

        /// <summary>
        /// 通过条件得到查询组数据块
        /// </summary>
        /// <param name="modalGroupId">查询组数据块主键</param>
        /// <param name="funType">FunModal.Define.ModalType(Define.QueryModal)查询样式/FunModal.Define.GroupType(Define.FunGroup)查询组</param>
        /// <returns>查询组数据块的集合</returns>
        List<QueryModalGroup> GetChildQueryModalGroups(int modalGroupId, int funType);

        /// <summary>
        /// Returns the group that contains the given layout.
        /// </summary>
        QueryModalGroup GetQuerylGroupByModal(int modalId);

        /// <summary>
        /// 用于实现查询组的升序和降序
        /// </summary>
        /// <param name="modalGroupId1">查询组数据块主键</param>
        /// <param name="modalGroupId2">查询组数据块主键</param>
        void ExchangeQueryModalGroup(int modalGroupId1, int modalGroupId2);
    }
}
