using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Storage contract for field groups, which form a tree through parent group ids and are scoped
    /// by task.
    /// </summary>
    internal interface IFieldGroupDAO
    {
        /// <summary>
        /// 新增数据项分组定义
        /// </summary>
        /// <returns>新增加的数据项分组的ID</returns>
        int InsertFieldGroup(FieldGroup fieldGroup);

        /// <summary>
        /// 修改数据项分组定义
        /// </summary>
        /// <param name="fieldGroup"></param>
        void UpdateFieldGroup(FieldGroup fieldGroup);

        /// <summary>
        /// 删除数据项分组定义
        /// </summary>
        /// <param name="fieldGroupId">数据项分组ID</param>
        void DelFieldGroup(int fieldGroupId);

        /// <summary>
        /// 删除指定任务下的所有数据项分组信息
        /// </summary>
        /// <param name="taskId"></param>
        void DelFieldGroupByTask(int taskId);

        /// <summary>
        /// 交换数据项分组定义之间的排序标记
        /// </summary>
        /// <param name="fieldGroupId1"></param>
        /// <param name="fieldGroupId2"></param>
        void ExchangeFieldGroup(int fieldGroupId1, int fieldGroupId2);

        /// <summary>
        /// 获取指定ID的数据项分组定义信息
        /// </summary>
        /// <param name="fieldGroupId">数据项分组ID</param>
        FieldGroup GetFieldGroup(int fieldGroupId);

        /// <summary>
        /// 获取指定的数据项分组的下级数据项分组定义
        /// </summary>
        /// <param name="parentGroupId">父级数据项分组ID</param>
        List<FieldGroup> GetChildGroup(int parentGroupId);

        /// <summary>
        /// 获取任务下的数据项分组的定义列表
        /// </summary>
        /// <param name="taskId">任务ID</param>
        List<FieldGroup> GetAllRootFieldGroupByTask(int taskId);

        /// <summary>
        /// 获取根数据项分组的定义列表
        /// </summary>
        List<FieldGroup> GetAllRootFieldGroup();

        /// <summary>
        /// Returns every field group, roots and children alike.
        /// </summary>
        List<FieldGroup> GetAllFieldGroups();

        /// <summary>
        /// 在指定任务下获取数据项分组的定义列表
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="fieldGroupTitle"></param>
        /// <returns></returns>
        List<FieldGroup> GetFieldGroupByTitleInTask(int taskId, string fieldGroupTitle);

        /// <summary>
        /// 根据数据项分组的标题查询数据项分组的定义
        /// </summary>
        /// <param name="fieldGroupTitle">数据项分组的标题</param>
        /// <returns></returns>
        List<FieldGroup> GetFieldGroupsByTitle(string fieldGroupTitle);

        /// <summary>
        /// Returns the field groups of tasks on the given servers.
        /// </summary>
        List<FieldGroup> GetAllFieldGroupDefineByServer(List<Server> servers);
    }
}
