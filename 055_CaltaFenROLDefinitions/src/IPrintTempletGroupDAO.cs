using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 打印模板组操作接口
    /// </summary>
    public interface IPrintTempletGroupDAO
    {
        #region 打印模板组DAO操作

        /// <summary>
        /// 增加一个打印模板组
        /// </summary>
        /// <param name="pg">打印模板组</param>
        /// <returns>打印模板组自动编号</returns>
        int InsertPrtTmpGroup(PrintTempletGroup pg);

        /// <summary>
        /// 删除一个打印模板组
        /// </summary>
        /// <param name="pgId">欲删除的打印模板编号</param>
        void DeletePrtTmpGroupById(int pgId);

        /// <summary>
        /// 修改一个打印模板组的信息
        /// </summary>
        /// <param name="pg">打印模板组</param>
        void UpdatePrtTmpGroup(PrintTempletGroup pg);

        /// <summary>
        /// 查询一个打印模板组
        /// </summary>
        /// <param name="pgId">打印模板组ID</param>
        /// <returns>打印模板组对象</returns>
        PrintTempletGroup QueryPrtTmpGroupById(int pgId);

        /// <summary>
        /// 取出所有打印模板组
        /// </summary>
        /// <returns>打印模板组列表</returns>
        List<PrintTempletGroup> GetAllPrtTmpGroup();

        /// <summary>
        /// 按照报表任务Id搜索打印模板组
        /// </summary>
        /// <returns>打印模板组列表</returns>
        List<PrintTempletGroup> GetPrtTmpGroupsByTaskId(int taskId);

        /// <summary>
        /// 删除所有打印模板组
        /// </summary>
        void DleteAllTempletGroup();

        /// <summary>
        /// 通过打印模板组名在指定的组内查询打印模板组
        /// </summary>
        /// <param name="title">打印模板组名字</param>
        /// <param name="id">所在组ID</param>
        /// <returns>打印模板组对象</returns>
        PrintTempletGroup QueryPrtTmpGroupByTitleInGroup(int id, string title);

        /// <summary>
        /// 查询未分配到组的打印模板组
        /// </summary>
        /// <returns>打印模板组列表</returns>
        List<PrintTempletGroup> GetRootPrintTempletGroup();

        /// <summary>
        /// 按名称查询没有分配到组的打印模板组
        /// </summary>
        /// <param name="title">打印模板组名字</param>
        /// <returns>打印模板组对象</returns>
        PrintTempletGroup QueryPrtTmpGroupByTitleInRoot(string title);

        /// <summary>
        /// 查询某个打印模板组中的所有打印模板组
        /// </summary>
        /// <param name="groupId">所在组的ID</param>
        /// <returns>某个打印模板组中的所有打印模板组列表</returns>
        List<PrintTempletGroup> GetPrintTempletGroupInGroup(int groupId);

        /// <summary>
        /// 按照服务器查找打印模板组
        /// </summary>
        List<PrintTempletGroup> GetAllPrintTempletGroupByServer(List<Server> servers);
        #endregion
    }
}
