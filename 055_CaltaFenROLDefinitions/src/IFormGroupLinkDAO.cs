using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 报表2报表组联系表操作接口。为合并dll而添加。
    /// </summary>
    interface IFormGroupLinkDAO
    {
        /// <summary>
        /// 向报表组内添加一个报表
        /// </summary>
        /// <param name="formId">报表ID</param>
        /// <param name="formGroupId">报表组ID</param>
        void AddFormToGroup(int formId, int formGroupId);


	    /// <summary>
	    /// Removes only the single link between this form and this group; the form keeps its
	    /// membership in any other group. To drop the form from every group, use
	    /// RemoveWholeFormFromGroup.
	    /// </summary>
	    void RemoveFormFromGroup(int formId, int formGroupId);
        /// <summary>
        /// 从报表组中取得报表
        /// </summary>
        /// <param name="formGroupId">报表组ID</param>
        /// <param name="isRecursive">是否要递归查询</param>
        /// <returns>报表列表</returns>
        List<FormDefine> GetFormsInGroup(int formGroupId, bool isRecursive);

        /// <summary>
        /// 从报表组中取得报表（不含二进制数据）
        /// </summary>
        /// <param name="formGroupId">报表组ID</param>
        /// <param name="isRecursive">是否要递归查询</param>
        /// <returns>报表列表</returns>
        List<FormDefine> GetFormsInGroupWithoutBinaryData(int formGroupId, bool isRecursive);

        /// <summary>
        /// 只取出报表组中的报表的ID号
        /// </summary>
        /// <param name="formGroupId">报表组ID</param>
        /// <param name="isRecursive">是否要递归查询</param>
        /// <returns>报表ID列表</returns>
        List<int> GetFormIdsInGroup(int formGroupId, bool isRecursive);

        /// <summary>
        /// 获取指定报表所在的所有报表组
        /// </summary>
        /// <param name="formId">报表ID</param>
        /// <returns>报表组ID列表</returns>
        List<int> GetAllGroupIdsByForm(int formId);

        /// <summary>
        /// 将该报表从所有报表组中移除
        /// </summary>
        /// <param name="formId">报表ID</param>
        void RemoveWholeFormFromGroup(int formId);

        void RemoveWholeGroupFromGroup(int formGroupId);

        /// <summary>
        /// 删除该某个任务中的所有报表组关联记录
        /// </summary>
        void RemoveAllFormGroupLinkByTask(int taskId);

        /// <summary>
        /// 删除数据库中的所有报表组关联记录
        /// </summary>
        void RemoveAllFormGroupLinks();

        /// <summary>
        /// 取指定报表组在是否递归的情况下取报表数
        /// </summary>
        int GetFormsCountInGroup(int formGroupId, bool isRecursion);

        /// <summary>
        /// 取报表所在的报表组列表
        /// </summary>
        List<FormGroup> GetGroupsByFormId(int formId);

        /// <summary>
        /// 得到所有报表组关联记录，返回的每一条记录为报表组编号与报表编号，顺序为：（formGroupId, formId）
        /// 主要用于维护客户信息查询指标
        /// </summary>
        /// <returns>报表组与报表关联记录</returns>
        List<GroupDefine> GetAllFormGroupLink();
    }
}
