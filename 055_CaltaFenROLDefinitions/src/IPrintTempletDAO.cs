using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 打印模板操作（为合并DLL而添加）
    /// </summary>
    interface IPrintTempletDAO
    {
        /// <summary>
        /// 增加一个打印模板
        /// </summary>
        /// <param name="pt">打印模板定义的一个对象</param>
        /// <returns>打印模板ID</returns>
        int InsertPrintTemplet(PrintTemplet pt);

        /// <summary>
        /// 修改一个打印模板定义
        /// </summary>
        /// <param name="pt">打印模板定义的一个对象</param>
        void UpdatePrintTemplet(PrintTemplet pt);

        /// <summary>
        /// 按照打印模板定义的ID删除某个打印模板
        /// </summary>
        /// <param name="ptId">打印模板ID</param>
        void DeletePrintTempletById(int ptId);

        /// <summary>
        /// 按照报表组和报表删除一个打印模板
        /// </summary>
        /// <param name="groupId">报表组ID</param>
        /// <param name="formId">报表ID</param>
        void DeletePrintTempletByFormId(int groupId, int formId);

        /// <summary>
        /// 按照给出的报表组，删除该组下的所有打印模板
        /// </summary>
        /// <param name="groupId">报表组ID</param>
        void DeletePrintTempletByGroup(int groupId);

        /// <summary>
        /// 按照报表ID，删除该报表的所有打印模板
        /// </summary>
        /// <param name="formId">报表ID</param>
        void DelAllPrintTempletByFormId(int formId);

        /// <summary>
        /// 按照打印模板ID查询打印模板定义的内容
        /// </summary>
        /// <param name="ptId">打印模板ID</param>
        /// <returns>打印模板定义对象</returns>
        PrintTemplet QueryPrintTempletById(int ptId);

        /// <summary>
        /// 按照报表组和报表找到打印模板
        /// </summary>
        /// <param name="groupId">报表组ID</param>
        /// <param name="formId">报表ID</param>
        /// <returns>打印模板定义对象</returns>
        PrintTemplet QueryPrintTempletByFromId(int groupId, int formId);

        /// <summary>
        /// 按照报表组查询对应的所有打印模板定义列表
        /// </summary>
        /// <param name="groupId">报表组ID</param>
        /// <returns>打印模板定义对象列表</returns>
        List<PrintTemplet> GetPrintTempletByGroup(int groupId);

        /// <summary>
        /// 按照报表组查询对应的所有打印模板定义列表（不查询打印模板数据）
        /// </summary>
        /// <param name="printTempletGroupId">打印模板组ID</param>
        ///<returns>打印模板定义对象列表</returns>
        List<PrintTemplet> GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId);

        /// <summary>
        /// 删除所有打印模板定义
        /// </summary>
        void DeleteAllPrintTemplet();

        /// <summary>
        /// 按照服务器查找打印模板
        /// </summary>
        List<PrintTemplet> GetAllPrintTempletByServer(List<Server> servers);
    }
}
