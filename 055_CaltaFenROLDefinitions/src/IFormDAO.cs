using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// IFormDAO接口，用与具体报表定义数据库存取的DAO接口，为合并dll而添加。
    /// </summary>
    public interface IFormDAO
    {
        /// <summary>
        /// 增加一个报表定义
        /// </summary>
        /// <param name="formDefine">报表定义</param>
        /// <returns>新报表自动编号</returns>
        int InsertFormDefine(FormDefine formDefine);

        /// <summary>
        /// 修改一个报表定义
        /// </summary>
        /// <param name="formDefine">报表定义ID</param>
        void UpdateFormDefine(FormDefine formDefine);

        /// <summary>
        /// 重新生成该报表的报表数据。
        /// </summary>
        bool SynchrizeAnalyDataToFormDefine(FormDefine formDefine);

        /// <summary>
        /// 删除一个指定的报表
        /// </summary>
        /// <param name="formId">报表编号</param>
        void DeleteFormDefine(int formId);

        /// <summary>
        /// 删除一个指定任务中的所有报表定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        void DeleteFormDefineByTask(int taskId);

        /// <summary>
        /// 删除所有报表定义
        /// </summary>
        void DeleteAllFormDefines();

        /// <summary>
        /// 通过ID来查询报表对象
        /// </summary>
        /// <param name="formId">报表ID</param>
        /// <returns>报表对象</returns>
        FormDefine QueryFormById(int formId);

        /// <summary>
        /// 通过编码查找的报表，编码是和任务关联的。
        /// </summary>
        /// <param name="formDefineCode">报表编码</param>
        /// <param name="taskId">任务编码</param>
        /// <returns>报表定义对象</returns>
        FormDefine QueryFormByCodeInTask(string formDefineCode, int taskId);


        /// <summary>
        /// Unlike QueryFormByCodeInTask, this lookup is not limited to one task, so a code reused
        /// across tasks yields several definitions; the result is a list rather than a single
        /// FormDefine for that reason.
        /// </summary>
        List<FormDefine> QueryFormByCode(string formDefineCode);
        /// <summary>
        /// 查询一个任务中所有报表定义数据
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>报表定义列表</returns>
        List<FormDefine> GetAllFormDefineInTask(int taskId);

        /// <summary> 
        /// 查询一个任务中所有报表定义数据，去掉报表数据。
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>报表定义列表</returns>
        List<FormDefine> GetAllFormDefineInTaskWithoutBinaryData(int taskId);
        /// <summary>
        /// 获取所有的报表定义
        /// </summary>
        /// <returns>报表定义列表</returns>
        List<FormDefine> GetAllFormDefines();

        /// <summary>
        /// 获取所有的报表定义 除去数据
        /// </summary>
        List<FormDefine> GetAllFormDefinesExceptBinaryData();
        
        /// <summary>
        /// 交换两个报表的序号
        /// </summary>
        /// <param name="formId1">报表ID的ID</param>
        /// <param name="formId2">报表ID的ID</param>
        void ExchangeForm(int formId1, int formId2);

        /// <summary>
        /// 设置报表数据。
        /// </summary>
        /// <param name="formId">报表ID</param>
        /// <param name="reportData">报表数据</param>
        void SetReportDataToForm(int formId, string reportData);

        /// <summary>
        /// 获取报表文件的二进制数据。
        /// </summary>
        /// <param name="formId">报表ID</param>
        /// <returns>二进制数据</returns>
        byte[] GetReportDataFromForm(int formId);
        /// <summary>
        /// 设置Excel文件数据。
        /// </summary>
        /// <param name="formId">报表ID</param>
        /// <param name="reportData">Excel数据</param>
        void SetExcelDataToForm(int formId, string reportData);

        /// <summary>
        /// 获取报表文件的二进制数据。
        /// </summary>
        /// <param name="formId">报表ID</param>
        /// <returns>二进制数据</returns>
        byte[] GetExcelDataFromForm(int formId);

        /// <summary>
        /// Stores the form's text data as a string. It sits alongside the report and Excel setters,
        /// but unlike them it has no binary getter counterpart.
        /// </summary>
        void SetTextDataToForm(int formId, string textData);

        /// <summary>
        /// Returns the text data as a string, whereas the report and Excel data come back as byte
        /// arrays, so callers must not treat the three the same way.
        /// </summary>
        string GetTextDataFromForm(int formId);

        /// <summary>
        /// 根据服务器获得报表定义
        /// </summary>
        List<FormDefine> GetAllFormByServer(List<Server> servers);

        /// <summary>
        /// 根据构件列表，得到相对应的报表
        /// </summary>
        /// <param name="fieldDefines">字段定义的列表</param>
        /// <param name="taskId">任务ID，若不是-1，就必须匹配任务</param>
        Dictionary<int,List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId);
    }
}
