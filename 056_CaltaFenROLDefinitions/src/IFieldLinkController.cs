using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 指标关联服务提供接口
    /// </summary>
    public interface IFieldLinkController
    {
        /// <summary>
        /// 获取指定表内的字段，返回按窗体分类的字段
        /// </summary>
        /// <param name="formID">表单ID</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="curPageIndex">当前页码</param>
        /// <param name="pageCount">页面总数</param>
        /// <param name="curRecordIndex">记录游标</param>
        /// <returns></returns>
        List<FieldDefine> GetAllFieldsInForm(int formId, int pageSize, int curPageIndex, int curRecordIndex);


        /// <summary>
        /// 获取指定任务内的表内的字段
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="curPageIndex">当前页码</param>
        /// <param name="pageCount">页面总数</param>
        /// <returns></returns>
        List<FieldDefine> GetFieldsByTask(int taskID, int pageSize, int curPageIndex, ref int recordCount, ref int pageCount);

        /// <summary>
        /// 获取指定任务内的表内的字段，按表单分组返回
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="curPageIndex">当前页码</param>
        /// <param name="pageCount">页面总数</param>
        /// <param name="curRecordIndex">游标位置</param>
        /// <returns></returns>
        Dictionary<int, List<FieldDefine>> GetFieldsByTaskGroupByFormID(int taskID, int pageSize, int curPageIndex, int curRecordIndex);
 
        /// <summary>
        /// 库内表查询字段
        /// </summary>
        /// <param name="taskIds"></param>
        /// <param name="pageSize"></param>
        /// <param name="curPageIndex"></param>
        /// <param name="recordCount"></param>
        /// <param name="pageCount"></param>
        /// <returns></returns>
        Dictionary<int, List<FieldDefine>> GetFieldsByTaskList(List<int> taskIds, int pageSize, int curPageIndex, ref int recordCount, ref int pageCount);
    
        /// <summary>
        /// 返回指定任务中，指定指标所在的fmlSchemeid = 1的表单
        /// </summary>
        /// <param name="fd"></param>
        /// <param name="taskID"></param>
        /// <returns></returns>
        FormDefine GetFormByFieldAndTask(FieldDefine fd, int taskID);

        /// <summary>
        /// 获取指定表内的字段，返回总记录数
        /// </summary>
        /// <param name="formID">表单ID</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="curPageIndex">当前页码</param>
        /// <param name="pageCount">页面总数</param>
        void GetAllFieldsInFormRecordCount(int formId, int pageSize, ref int recordCount, ref int pageCount);

        /// <summary>
        /// 获取指定任务内的表内的字段，按表单分组返回，返回总记录数
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="curPageIndex">当前页码</param>
        /// <param name="pageCount">页面总数</param>
        /// <param name="curRecordIndex">游标位置</param>
        void GetFieldsByTaskGroupByFormIDRecordCount(int taskID, int pageSize, ref int recordCount, ref int pageCount);

        /// <summary>
        /// 获取指定表内的字段
        /// </summary>
        /// <param name="formID">表单ID</param>
        /// <param name="searchKey">查询字符串</param>
        /// <returns></returns>
        IList<FieldDefine> QueryFieldsInForm(int formID, string searchKey);

        /// <summary>
        /// 获取指定任务内的表内的字段
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="searchKey">查询字符串</param>
        /// <returns>key:FormID value:Fields</returns>
        IDictionary<int, IList<FieldDefine>> QueryFieldsInTask(int taskID, string searchKey);

        /// <summary>
        /// 取得指定表下的所有指标到目标表下的所有指标的默认拉取关系，此方法用于单源多目标拉取关系创建，目前是使用指标编码做连接
        /// </summary>
        /// <param name="CurTaskCode">当前任务编码</param>
        /// <param name="TargetTaskCodes">目标任务编码</param>
        /// <param name="CurFormIDs">指定的表</param>
        /// <param name="mapStrategy">映射策略</param>
        /// <returns>返回两层字典 Key: curTaskCode; 值={以tarTaskCode为key, 关联定义为值}</returns>
        IDictionary<string, IDictionary<string, FieldLinkDefine>> BuildFieldLinksByTaskList(string CurTaskCode, IList<string> TargetTaskCodes, IList<int> CurFormIDs, FieldMapStrategyEnum mapStrategy);

        /// <summary>
        /// 自动映射规则
        /// </summary>
        /// <param name="CurTaskCode"></param>
        /// <param name="fields"></param>
        /// <param name="TargetTaskCodes"></param>
        /// <param name="mapStrategy"></param>
        /// <returns></returns>
        IDictionary<string, IDictionary<string, FieldLinkDefine>> BuildFieldLinksByTaskAndFieldsAutoMap(string CurTaskCode, IDictionary<int, IList<FieldDefine>> fields, IList<string> TargetTaskCodes, FieldMapStrategyEnum mapStrategy);

        /// <summary>
        /// 取得指定表下的所有指标到目标表下的所有指标的拉取关系，如果不存在，则生成一个默认的拉取关系
        /// </summary>
        /// <param name="CurTaskCode">当前任务编码</param>
        /// <param name="fields">指定的指标</param>
        /// <param name="TargetTaskCodes">目标任务编码列表</param>
        /// <returns>返回两层字典 Key: tarTaskCode; 值={以curTaskCode为key, 关联定义为值}</returns>
        Dictionary<string, Dictionary<string, FieldLinkDefine>> GetFieldLinksByTaskListAndFields(string CurTaskCode, List<FieldDefine> fields, List<string> TargetTaskCodes);

        /// <summary>
        /// 取得指定表下的所有指标到目标表下的所有指标的拉取关系，如果不存在，则生成一个默认的拉取关系
        /// </summary>
        /// <param name="CurTaskCode">当前任务编码</param>
        /// <param name="fields">指定的指标</param>
        /// <param name="TargetTaskCodes">目标任务编码列表</param>
        /// <returns>返回两层字典 Key: curFieldCode; 值={以tarTaskCode为key, 关联定义为值}</returns>
        Dictionary<string, Dictionary<string, FieldLinkDefine>> GetFieldLinksByTaskAndFormulaExp(string CurTaskCode, List<string> fmlExps, List<string> TargetTaskCodes);

        /// <summary>
        /// Unlike the code-keyed lookups around it, this one takes a task ID, parameter IDs and
        /// target task IDs. It returns values typed as object under an int key, then a string key,
        /// so callers must cast them.
        /// </summary>
        Dictionary<int, Dictionary<string, object>> GetFieldLinksByTaskAndParamObj(int curTaskId, List<string> paramIds, List<int> targetTaskIds);

        /// <summary>
        /// 取得指定表下的所有指标到目标表下的所有指标的拉取关系
        /// </summary>
        /// <param name="CurTaskCode">当前任务编码</param>
        /// <param name="TargetTaskCode">目标任务编码</param>
        /// <param name="CurFormIDs">表列表, 如果不存在, 则生成默认的拉取关系属性</param>
        /// <returns>key: fieldCode, value: 拉取关系的定义实例</returns>
        Dictionary<string, FieldLinkDefine> GetFieldLinksByTask(string CurTaskCode, string TargetTaskCode, List<int> CurFormIDs);

        /// <summary>
        /// 取得指定表下的所有指标到目标表下的所有指标的拉取关系
        /// </summary>
        /// <param name="CurTaskCode">当前任务编码</param>
        /// <param name="TargetTaskCodes">目标任务编码列表</param>
        /// <param name="CurFormIDs">表列表</param>
        /// <returns>key1: tarTaskCode; 值调至 key2: fieldCode, value: 拉取关系的定义实例</returns>
        Dictionary<string, Dictionary<string, FieldLinkDefine>> GetFieldLinksByTaskList(string CurTaskCode, List<string> TargetTaskCodes, List<int> CurFormIDs);

        /// <summary>
        /// 数据通道定义修改事件
        /// </summary>
        event FieldLinkOperateDelegate DataChange;

        /// <summary>
        /// 清除缓存
        /// </summary>
        void ClearCaches();

        /// <summary>
        /// 保存数据通道
        /// </summary>
        void SaveDataLinks(IDictionary<string, IDictionary<string, FieldLinkDefine>> fieldLinks);

        /// <summary>
        /// 取得指定任务关联中排除指定表的所有指标的拉取关系
        /// </summary>
        /// <param name="CurTaskCode">当前任务编码</param>
        /// <param name="TargetTaskCode">目标任务编码</param>
        /// <param name="CurFormIDs">排除的表列表</param>
        /// <returns>key: fieldCode, value: 拉取关系的定义实例</returns>
        IDictionary<string, FieldLinkDefine> GetFieldLinksByTaskExceptForm(string CurTaskCode, string TargetTaskCode, IList<int> CurFormIDs);

        /// <summary>
        /// 取得指定任务关联中排除指定表的所有指标的拉取关系
        /// </summary>
        /// <param name="CurTaskCode">当前任务编码</param>
        /// <param name="TargetTaskCodes">目标任务编码列表</param>
        /// <param name="CurFormIDs">排除的表列表</param>
        /// <returns>key1: tarTaskCode; 值={key2: fieldCode, value: 拉取关系的定义实例}</returns>
        IDictionary<string, IDictionary<string, FieldLinkDefine>> GetFieldLinksByTaskListExceptForm(string CurTaskCode, IList<string> TargetTaskCodes, IList<int> CurFormIDs);

        /// <summary>
        /// 添加期间值
        /// </summary>
        /// <param name="curTaskCode"></param>
        /// <param name="tarTaskCodes"></param>
        void AddPeriodValueToTask(string curTaskCode, IList<string> tarTaskCodes);

        /// <summary>
        /// 拉取数据
        /// </summary>
        /// <param name="curTaskCode">任务ID</param>
        /// <param name="tarTaskCodes">目标任务列表</param>
        /// <param name="CurFormIDs">表格列表</param>
        /// <param name="isCover">是否覆盖下级任务,可以共存</param>
        void AutoFetchData(string curTaskCode, IList<string> tarTaskCodes, IList<int> CurFormIDs ,bool isCover);

        /// <summary>
        /// Returns the tasks that appear as targets in the field mappings of curTask.
        /// </summary>
        List<TaskDefine> GetTarTaskInFieldMapping(TaskDefine curTask);

        /// <summary>
        /// The context used by this controller. The field link DAO exposes the same property.
        /// </summary>
        IContext RolContext { get; set; }
    }
}
