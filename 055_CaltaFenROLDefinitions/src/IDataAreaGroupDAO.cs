using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Storage contract for data area groups, which form a tree through parent group ids.
    /// </summary>
    internal interface IDataAreaGroupDAO
    {
        /// <summary>
        /// 新增查询区视图组定义
        /// </summary>
        /// <returns>新增加的查询区视图组的ID</returns>
        int InsertDataAreaGroup(DataAreaGroup dataAreaGroup);

        /// <summary>
        /// 修改查询区视图组定义
        /// </summary>
        /// <param name="dataAreaGroup"></param>
        void UpdateDataAreaGroup(DataAreaGroup dataAreaGroup);

        /// <summary>
        /// 删除区域查询视图定义
        /// </summary>
        /// <param name="dataAreaGroupId">区域查询视图ID</param>
        void DelDataAreaGroup(int dataAreaGroupId);

        /// <summary>
        /// 交换区域查询视图定义之间的排序标记
        /// </summary>
        /// <param name="dataAreaGroupId1"></param>
        /// <param name="dataAreaGroupId2"></param>
        void ExchangeDataAreaGroup(int dataAreaGroupId1, int dataAreaGroupId2);

        /// <summary>
        /// 获取指定ID的查询区组定义信息
        /// </summary>
        /// <param name="dataAreaGroupId">查询区组ID</param>
        DataAreaGroup GetDataAreaGroup(int dataAreaGroupId);

        /// <summary>
        /// 获取指定的查询区组的下级查询区组定义
        /// </summary>
        /// <param name="parentGroupId">父级查询区组ID</param>
        List<DataAreaGroup> GetChildGroup(int parentGroupId);

        /// <summary>
        /// 获取根查询区组的定义列表
        /// </summary>
        List<DataAreaGroup> GetRootDataAreaGroup();

        /// <summary>
        /// 获取所有的查询区组的定义列表
        /// </summary>
        List<DataAreaGroup> GetAllDataAreaGroup();

        /// <summary>
        /// 根据查询区组的标题查询查询区组的定义
        /// </summary>
        /// <param name="dataAreaGroupTitle">查询区组的标题</param>
        /// <returns></returns>
        List<DataAreaGroup> GetDataAreaGroupByTitle(string dataAreaGroupTitle);

        /// <summary>
        /// 根据标题和父ID查询查询区组
        /// </summary>
        /// <param name="title"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        List<DataAreaGroup> QueryChildGroupByTitle(string title, int pid);
    }
}
