using System.Collections.Generic;
using CaltaFen.Framework.IO;
using CaltaFen.Library.Data;
using com.miletra.dna.core;
using com.miletra.dna.core.spi.database;
using com.miletra.expression.common;

namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 运行时视图控制器接口
    /// </summary>
    /// <remarks>
    /// 此接口中的方法均为查询方式.保证此接口的实现方法不能对系统定
    /// 义以及用户定义进行任何形式的修改操作
    /// </remarks>
    public interface IRunTimeViewController {

        #region 任务方案定义基本方法
        /// <summary>
        /// 查询指定ID的任务定义
        /// </summary>
        /// <param name="taskId">任务唯一标识</param>
        /// <returns>返回指定ID的任务定义否则返回Null</returns>
        TaskDefine QueryTaskDefine(int taskId);

        /// <summary>
        /// 获取所有任务方案定义
        /// </summary>
        /// <returns>返回所有任务方案定义或者是空数组</returns>
        IList<TaskDefine> GetAllTaskDefines();

        /// <summary>
        /// 通过任务代码查询方案
        /// </summary>
        /// <param name="code">任务代码</param>
        /// <returns>与任务代码对应的任务定义</returns>
        TaskDefine QueryTaskDefineByCode(string code);
        /// <summary>
        /// 通过归档方案文件头查询方案
        /// </summary>
        /// <param name="filefix">归档方案文件头</param>
        /// <returns>与归档方案文件头对应的任务定义</returns>
        TaskDefine QueryTaskDefineByFilefix(string filefix);
        #endregion

        #region 调整任务时期

        /// <summary>
        /// 获取所有任务方案时段定义
        /// </summary>
        /// <returns>所有任务方案时段定义列表</returns>
        List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines();

        /// <summary>
        /// 根据任务方案获取任务方案时段定义
        /// </summary>
        /// <param name="taskId">方案ID</param>
        /// <returns>任务方案时段定义列表</returns>
        List<TaskPeriodDurDefine> GetTaskPeriodDurDefinesByTaskId(int taskId);

        /// <summary>
        /// Returns the period duration definition for one task and period code.
        /// </summary>
        TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode);


        /// <summary>
        /// Adds one period definition and returns whether the write took place.
        /// </summary>
        bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine);

        /// <summary>
        /// Batch form of AddTaskPeriodDurDefine, with one result for the whole array.
        /// </summary>
        bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines);
        /// <summary>
        /// 删除一个方案时段定义
        /// </summary>
        /// <param name="taskPeriodDurDefine">方案时段定义</param>
        bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine);

        /// <summary>
        /// 删除一个任务的所有时间定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        bool DelTaskPeriodDurDefinesByTaskId(int taskId);

        /// <summary>
        /// 修改时段定义信息
        /// </summary>
        /// <param name="taskPeriodDurDefine">方案时段定义</param>
        bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine);

        /// <summary>
        /// 传入一个taskId和periodCode判断当前时段是否可写
        /// </summary>
        /// <param name="taskId">方案ID</param>
        /// <param name="periodCode">时段编码</param>
        /// <returns>返回一个布尔值</returns>
        bool IsCurrentPeriodCanWrite(int taskId, string periodCode);

        #endregion

        #region 报表方案定义基本方法
        /// <summary>
        /// 根据方案表ID取得窗体定义
        /// </summary>
        /// <param name="formId">方案表唯一标识</param>
        /// <returns>如果查询到返回表单定义否则返回Null</returns>
        FormDefine QueryFormById(int formId);

        /// <summary>
        /// 根据任务,表单代码查询表单定义
        /// </summary>
        /// <param name="taskId">方案ID</param>
        /// <param name="formDefineCode">表单方案代码</param>
        /// <returns>如果查询到返回表单定义否则返回Null</returns>
        FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode);

        /// <summary>
        /// 根据表单代码查询所有的表单
        /// </summary>
        /// <param name="formDefineCode">窗体定义代码</param>
        /// <returns>如果查询到返回窗体定义否则返回Null</returns>
        IList<FormDefine> QueryFormsByCode(string formDefineCode);

        /// <summary>
        /// 查询指定任务下的所有窗体定义,不包含以外部 方式存储的窗体
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>返回指定ID的任务定义窗体定义列表如果没有则返回空数组否则返回指定类型的窗体定义</returns>
        /// <remarks>此方法比较重要调用注意性能问题</remarks>
        IList<FormDefine> QueryAllFormDefinesByTask(int taskId);

        /// <summary>
        /// 取得对应所有的窗体数据
        /// </summary>
        /// <returns>返回所有窗体定义或者是空数组</returns>
        IList<FormDefine> QueryAllFormDefines();

        /// <summary>
        /// 取得制定表单的数据文件XML内容
        /// </summary>
        /// <param name="formId">表单方案ID</param>
        /// <returns>数据文件内容</returns>
        string GetReportDataFromForm(int formId);

        /// <summary>
        /// 根据表单ID获取对应的Excel模版字符串
        /// </summary>
        /// <param name="formId">表单方案ID</param>
        string GetExcelDataFromForm(int formId);

        /// <summary>
        /// 取得制定表单的文本存放模式数据文件内容
        /// </summary>
        /// <param name="formId">表单方案ID</param>
        /// <returns>数据文件内容</returns>
        string GetTextDataFromForm(int formId);


        /// <summary>
        /// 获取表单
        /// </summary>
        /// <param name="fieldDefines">字段</param>
        /// <param name="taskId">任务方案ID</param>
        /// <returns>表单方案字典(表单字段字典组)</returns>
        Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId);

        /// <summary>
        /// 更新表分析数据
        /// </summary>
        /// <param name="formDefine">表单方案</param>
        int SyncFormAnalyData(FormDefine formDefine);

        /// <summary>
        /// Copies the form style from the given definition and returns an int result.
        /// </summary>
        int SyncFormStyle(FormDefine formDefine);

        /// <summary>
        /// The parameter is a design-time form definition whose labels are copied into the runtime
        /// definition.
        /// </summary>
        int SyncFormLabels(FormDefine designtimeFormDefine);
        #endregion

        #region 表单组定义基本方法
        /// <summary>
        /// 通过唯一标识并返回指定表单定义
        /// </summary>
        /// <param name="formGroupId">表单组唯一标识</param>
        /// <returns>存在返回指定ID的窗体组不存在返回Null</returns>
        FormGroup QueryFormGroup(int formGroupId);

        /// <summary>
        /// 获取指定任务的所有跟级别窗体组定义
        /// </summary>
        /// <param name="taskId">任务唯一标识</param>
        /// <returns>存在根窗体组返回窗体组集合如果不存在返回空数组</returns>
        IList<FormGroup> QueryRootGroupsByTask(int taskId);

        /// <summary>
        /// 获取所有的根路径窗体组
        /// </summary>
        /// <returns>返回根路径窗体组否则返回空数组</returns>
        IList<FormGroup> QueryRootGroups();

        /// <summary>
        /// 根据表单ID查询此表单所属的所有的窗体组表
        /// </summary>
        /// <param name="formId">表单方案ID</param>
        /// <returns>存在返回所有的窗体组定义否则返回空数组</returns>
        IList<FormGroup> GetFormGroupsByFormId(int formId);

        /// <summary>
        /// 取得指定的窗体组下面的子窗体组
        /// </summary>
        /// <param name="formGroupId">窗体组ID</param>
        /// <returns>存在返回窗体组下面的所有子窗体组否则返回空数组</returns>
        IList<FormGroup> GetChildFormGroups(int formGroupId);

        /// <summary>
        /// 获取指定的窗体组集合下的所有表单
        /// </summary>
        /// <param name="formGroupId">窗体组ID</param>
        /// <returns>获取指定窗体组下的所有表单</returns>
        IList<FormDefine> GetAllFormsInGroup(int formGroupId);

        /// <summary>
        /// 取得指定窗体组下的所有表单 
        /// </summary>
        /// <param name="formGroupId">窗体组ID</param>
        /// <param name="isRecursion">
        /// 为True时递归加载子窗体,当窗体组ID大于0时取得指定窗体组下的所有表单
        /// 否则取得指定窗体组下的表单</param>
        /// <returns>存在返回符合条件的所有表单否则返回空数组</returns>
        IList<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion);
        /// <summary>
        /// Counts the forms that GetAllFormsInGroup would return with the same arguments, without
        /// loading them.
        /// </summary>
        int GetFormsCountInGroup(int formGroupId, bool isRecursion);
        /// <summary>
        /// 通过窗体组及其子窗体组路由
        /// </summary>
        /// <param name="formGroupId">窗体组ID</param>
        /// <returns>
        /// 存在返回窗体组路由定义否则返回空数组
        /// </returns>
        IList<FormGroup> GetAllGroupsInGroup(int formGroupId);

        /// <summary>
        /// 获取指定ID的任务所有的窗体组定义
        /// </summary>
        /// <param name="taskId">任务唯一标识</param>
        IList<FormGroup> GetAllFormGroupsInTask(int taskId);
        #endregion

        #region 数据区域定义基本方法
        /// <summary>
        /// 查询指定ID的区域定义
        /// </summary>
        /// <param name="dataRegionId">区唯一标识</param>
        /// <returns>如果指定的数据定义区域不存在返回Null否则返回数据定义区域</returns>
        DataRegionDefine QueryDataRegionDefine(int dataRegionId);

        /// <summary>
        /// 根据表单ID取得所有的区域定义接口
        /// </summary>
        /// <param name="formId">窗体ID</param>
        /// <returns>返回指定窗体下的所有区域定义或返回空数组</returns>
        IList<DataRegionDefine> GetAllRegionsInForm(int formId);

        /// <summary>
        /// Result maps an ID to the regions that use the given fields of the task, in the same
        /// shape as GetFormByField.
        /// </summary>
        Dictionary<int, List<DataRegionDefine>> GetDataRegionByField(List<FieldDefine> fieldDefines, int taskId);
        #endregion

        #region 数据链接定义基本方法
        /// <summary>
        /// 获取给定唯一标识的数据连接
        /// </summary>
        /// <param name="dataLinkId">数据连接的唯一标识</param>
        /// <returns>如果存在返回数据连接否则返回Null</returns>
        DataLinkDefine QueryDataLinkDefine(int dataLinkId);

        /// <summary>
        /// 根据表单方案ID取得表单中的数据连接定义
        /// </summary>
        /// <param name="formId">窗体ID</param>
        /// <returns>如果存在返回所有的数据连接定义否则返回空数组</returns>
        IList<DataLinkDefine> GetAllLinksInForm(int formId);

        /// <summary>
        /// 根据表单ID获取表单中所有的维度
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <returns>返回表单中所有的维度或空数组</returns>
        IList<string> GetAllDimensionsInForm(int formId);

        /// <summary>
        /// 取得窗体中指定维度的下拉信息
        /// </summary>
        /// <param name="formId">窗体ID</param>
        /// <param name="dataLinkEditMode">维度类型</param>
        /// <returns>下拉数据连接集合</returns>
        IList<DataLinkDefine> GetAllLinksInFormFilterBySelectorViewId(int formId, DataLinkEditMode dataLinkEditMode);

        /// <summary>
        /// Links of a single data region; GetAllLinksInForm covers every region of a form.
        /// </summary>
        IList<DataLinkDefine> GetAllLinksInRegion(int dataRegionId);


        /// <summary>
        /// Field definitions reached through the links of the region.
        /// </summary>
        IList<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId);


        /// <summary>
        /// Table definitions that own the fields linked in the region.
        /// </summary>
        IList<TableDefine> GetAllTableDefineInRegion(int dataRegionId);

        /// <summary>
        /// Same fields as GetAllFieldsByLinksInRegion, keyed by an int ID for lookup.
        /// </summary>
        Dictionary<int, FieldDefine> GetFieldsDictionaryByLinksInRegion(int dataRegionId);

        /// <summary>
        /// Finds the link at cell position (posX, posY) of a form.
        /// </summary>
        DataLinkDefine QueryDataLinkDefine(int formId, int posX, int posY);

        /// <summary>
        /// Result is grouped like GetFormByField and GetDataRegionByField.
        /// </summary>
        Dictionary<int, List<DataLinkDefine>> GetDataLinkByField(List<FieldDefine> fieldDefines, int taskId);
        #endregion

        /// <summary>
        /// 取得表单的隐藏窗体组
        /// </summary>
        /// <param name="entityKey">维度ID</param>
        /// <param name="dataAreaCode">数据区代码</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>隐藏窗体组[formID-&ltList-&ltGroupID&gt&gt]</returns>
        Dictionary<string, object> GetHiddenFormGroups(NameValueSet entityKey, string dataAreaCode, int taskId);

        /// <summary>
        /// Same inputs as GetHiddenFormGroups; it returns hidden groups keyed by string.
        /// </summary>
        Dictionary<string, object> GetHiddenGroups(NameValueSet entityKey,
            string dataAreaCode, int taskId);

        /// <summary>
        /// 取得表单的隐藏表单
        /// </summary>
        /// <param name="entityKey">实体键实体维dimension_Code = dimension_value"</param>
        /// <param name="dataAreaCode">数据区代码</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>隐藏表单ID</returns>
        Dictionary<string, object> GetHiddenForms(NameValueSet entityKey, 
            string dataAreaCode, int taskId);

        /// <summary>
        /// 根据条件获取可操作的表单
        /// </summary>
        /// <param name="entityKeys">实体键</param>
        /// <param name="dataAreaCode">区域代码表起代码</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="operationId">操作标识</param>
        List<int> GetCanOperFormsByActiveCond(NameValueSet entityKeys,
            string dataAreaCode, int taskId, int operationId);
    }
}
