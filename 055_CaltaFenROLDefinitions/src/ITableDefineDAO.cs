using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// ITableDefineDAO接口，表定义操作为合并DLL而重新添加。
    /// </summary>
    internal interface ITableDefineDAO
    {
        /// <summary>
        /// 插入一个表对象
        /// </summary>
        /// <param name="tableDefine">表定义对象</param>
        /// <returns>表定义ID</returns>
        int InsertTableDefine(TableDefine tableDefine);

        /// <summary>
        /// 修改一个表对象
        /// </summary>
        /// <param name="tableDefine">表定义对象</param>
        void UpdateTableDefine(TableDefine tableDefine);

        /// <summary>
        /// 删除一个表定义
        /// </summary>
        /// <param name="tableDefineId">表ID</param>
        void DelTableDefine(int tableDefineId);

        /// <summary>
        /// 删除某个任务中的所有表定义
        /// </summary>
        /// <param name="taskId">任务表ID</param>
        void DelAllTableDefineByTask(int taskId);

        /// <summary>
        /// 删除所有表定义
        /// </summary>
        void DelAllTableDefines();

        /// <summary>
        /// 根据表编码、任务ID获取表定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="tableCode">表编码</param>
        /// <returns>表定义</returns>
        TableDefine GetTableDefineByCodeInTask(int taskId, string tableCode);

        /// <summary>
        /// 通过指定的表编码代码来搜索一个表定义对象
        /// </summary>
        /// <param name="tableCode">表编码</param>
        TableDefine GetTableDefinesByCode(string tableCode);

        /// <summary>
        /// 得到一个表定义
        /// </summary>
        /// <param name="tableDefineId">表ID</param>
        /// <returns>表定义</returns>
        TableDefine GetTableDefine(int tableDefineId);

        /// <summary>
        /// 得到一个表定义列表
        /// </summary>
        /// <param name="tableDefineIds">表定义的Id列表</param>
        /// <returns>表定义列表</returns>
        List<TableDefine> GetTableDefines(int[] tableDefineIds);

        /// <summary>
        /// 根据表Id列表，表种类、查找表定义列表
        /// </summary>
        /// <param name="tableIds">表Id列表</param>
        /// <param name="tableKind">表种类</param>
        /// <returns>表定义列表</returns>
        List<TableDefine> QueryTableDefinesByTableKind(int[] tableIds, int tableKind);

        /// <summary>
        /// 得到任务对象中的表定义
        /// </summary>
        /// <param name="taskId">任务</param>
        /// <returns>返回某个任务对象中的表定义列表</returns>
        List<TableDefine> GetAllTableDefine(int taskId);

        /// <summary>
        /// 得到所有表定义
        /// </summary>
        /// <returns>表定义列表</returns>
        List<TableDefine> GetAllTableDefines();

        /// <summary>
        /// 查找表达式中引用到的表
        /// </summary>
        /// <param name="field">字段</param>
        /// <returns>表定义列表</returns>
        List<TableDefine> GetRefrencedTableByField(FieldDefine field);

        /// <summary>
        /// 根据表组ID到所在组的表定义
        /// </summary>
        /// <param name="groupId">表组ID</param>
        /// <returns>表定义表</returns>
        List<TableDefine> QueryTableDefineByGroupId(int groupId);

        /// <summary>
        /// 通过报表ID来查找该报表的所有表定义列表
        /// </summary>
        /// <param name="formId">报表Id</param>
        /// <returns>表定义列表</returns>
        List<TableDefine> GetTableDefinesByForm(int formId);

        /// <summary>
        /// 按照服务器得到表定义
        /// </summary>
        List<TableDefine> GetAllTableDefineByServer(List<Server> servers);

        /// <summary>
        /// 通过表类型得到表定义
        /// </summary>
        List<TableDefine> GetAllTableDefinesByTableKind(int tableKind);
    }
}
