using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Data-access contract behind the field link controller, covering field links, paged field
    /// lists and per-task field link lookups.
    /// </summary>
    public interface IFieldLinkDAO
    {
        /// <summary>
        /// The context for this data access. It is read and written through the property rather
        /// than passed to each call.
        /// </summary>
        IContext RolContext { get; set; }

        /// <summary>
        /// Inserts a single field link. Use InsertFieldLinks when saving many links at once.
        /// </summary>
        void InsertFieldLink(FieldLinkDefine fieldLink);

        void InsertFieldLinks(IList<FieldLinkDefine> fieldLinks);

        /// <summary>
        /// Updates an existing field link, which is identified by the definition passed in.
        /// </summary>
        void UpdateFieldLink(FieldLinkDefine fieldLink);

        void UpdateFieldLinks(List<FieldLinkDefine> fieldLinks);

        /// <summary>
        /// Deletes by link ID. The overload below takes the link definitions instead.
        /// </summary>
        void DeleteFieldLinks(List<int> fieldLinkIDs);

        /// <summary>
        /// Deletes the given link definitions. Use this overload when the caller holds definitions
        /// rather than IDs.
        /// </summary>
        void DeleteFieldLinks(IList<FieldLinkDefine> fieldLinks);

        /// <summary>
        /// Reports whether the given field link is already stored, so a caller can choose between
        /// insert and update.
        /// </summary>
        bool FieldLinkExists(FieldLinkDefine fieldLink);

        /// <summary>
        /// Paged by pageSize and curPageIndex, with curRecordIndex as the record cursor. Totals
        /// come from GetAllFieldsInFormRecordCount.
        /// </summary>
        List<FieldDefine> GetAllFieldsInForm(int formId, int pageSize, int curPageIndex, int curRecordIndex);

        /// <summary>
        /// recordCount and pageCount are passed by ref and receive the totals for the whole task,
        /// not just the returned page.
        /// </summary>
        List<FieldDefine> GetFieldsByTask(int taskID, int pageSize, int curPageIndex, ref int recordCount, ref int pageCount);

        /// <summary>
        /// Returns fields grouped by form ID. The totals are not returned here; get them from
        /// GetFieldsByTaskGroupByFormIDRecordCount.
        /// </summary>
        Dictionary<int, List<FieldDefine>> GetFieldsByTaskGroupByFormID(int taskID, int pageSize, int curPageIndex, int curRecordIndex);

        /// <summary>
        /// Key is an int group ID. recordCount and pageCount receive the totals across all the
        /// given tasks.
        /// </summary>
        Dictionary<int, List<FieldDefine>> GetFieldsByTaskList(List<int> taskIds, int pageSize, int curPageIndex, ref int recordCount, ref int pageCount);

        /// <summary>
        /// Finds the form in the given task that holds the field.
        /// </summary>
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
        /// 取得指定表下的所有指标到目标表下的所有指标的拉取关系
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
        /// 取得指定表下的所有指标到目标表下的所有指标的拉取关系
        /// </summary>
        /// <param name="CurTaskCode">当前任务编码</param>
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
        /// Takes field map DTOs instead of field definitions. The values are typed object, so
        /// callers must cast them.
        /// </summary>
        Dictionary<string, Dictionary<string, object>> GetFieldLinksByTaskAndFieldMaps(string CurTaskCode, List<FieldMapDTO> fieldMapDtos, List<string> TargetTaskCodes);

        /// <summary>
        /// Returns the tasks that appear as targets in the current task's field mappings.
        /// </summary>
        List<TaskDefine> GetTarTaskInFieldMapping(TaskDefine curTask);

        /// <summary>
        /// Builds one link from curFd in CurTaskCode to taFd in tskCode under the given strategy.
        /// Only the definition is created here; storing it is a separate call.
        /// </summary>
        FieldLinkDefine CreateFieldLink(FieldDefine curFd, FieldDefine taFd, string CurTaskCode, string tskCode, FieldMapStrategyEnum finalStrategy);
    }
}
