using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Data-access contract for form groups. Groups form a tree: root groups can be listed per task
    /// or across the whole store, and children are listed by parent group ID. Form membership in a
    /// group is kept by IFormGroupLinkDAO rather than here.
    /// </summary>
    public interface IFormGroupDAO
    {
        #region 报表组DAO操作

        /// <summary>
        /// 增加一个报表组
        /// </summary>
        /// <param name="formGroup">报表组对象</param>
        /// <returns>新报表组自动编号</returns>
        int InsertFormGroup(FormGroup formGroup);

        /// <summary>
        /// 修改一个报表组
        /// </summary>
        /// <param name="formGroup">报表组内容的一个对象(包括报表组ID)</param>
        void UpdateFormGroup(FormGroup formGroup);

        /// <summary>
        /// 删除一个报表组
        /// </summary>
        /// <param name="formGroupId">欲删除的报表组ID</param>
        void DeleteFormGroup(int formGroupId);

        /// <summary>
        /// 刪除某任務下面的報表組
        /// </summary>
        /// <param name="taskId">任務編號</param>
        void DeleteFormGroupByTask(int taskId);

        /// <summary>
        /// 删除定义库中所有报表组
        /// </summary>
        void DeleteAllFormGroup();

        /// <summary>
        /// 按照ID查询报表组的内容
        /// </summary>
        /// <param name="formGroupId">报表组ID</param>
        /// <returns>报表组对象</returns>
        FormGroup QueryFormGroup(int formGroupId);
        
        /// <summary>
        /// 查询给定任务中的所有根报表组
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>报表组列表</returns>
        List<FormGroup> GetRootFormGroupsInTask(int taskId);

        /// <summary>
        /// 查询定义库中的所有根报表组
        /// </summary>
        /// <returns>报表组列表</returns>
        List<FormGroup> GetRootFormGroups();

        /// <summary>
        /// 查询定义库中报表组内的子报表组
        /// </summary>
        /// <param name="formGroupId">报表组ID</param>
        /// <returns>报表组列表</returns>
        List<FormGroup> GetChildFormGroups(int formGroupId);

        /// <summary>
        /// 将两个报表组进行交换
        /// </summary>
        /// <param name="groupId1">报表组1</param>
        /// <param name="groupId2">报表组2</param>
        void ExchangeFormGroup(int groupId1, int groupId2);

        /// <summary>
        /// 取出所有报表组定义信息
        /// </summary>
        /// <returns>返回所有报表组定义信息（不存在取出多个任务的问题）</returns>
        List<FormGroup> GetAllFormGroups();

        /// <summary>
        /// 通过任务查询报表组
        /// </summary>
        /// <param name="formGroupTitle">报表组名称</param>
        /// <param name="taskId">报表组所在的任务</param>
        /// <returns>报表组data里的报表组数据</returns>
        List<FormGroup> QueryFormGroupByTitleInTask(string formGroupTitle,int taskId);

        /// <summary>
        /// 查询本库中的所有报表组
        /// </summary>
        /// <param name="formGroupTitle">报表组名称</param>
        /// <returns>该库里的报表组数据</returns>
        List<FormGroup> QueryFormGroupByTitle(string formGroupTitle);

        /// <summary>
        /// 按照服务器查找报表组
        /// </summary>
        List<FormGroup> GetAllFormGroupByServer(List<Server> servers);
        #endregion
    }
}
