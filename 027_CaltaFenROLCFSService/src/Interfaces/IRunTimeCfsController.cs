using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// Runtime controller that gathers subject charts, group schemes, intercompany nodes, rules,
    /// rule groups, rule details, store tables, company status and worksheet styles into one
    /// interface. Many members repeat those in IRule, IRuleGroup, IRuleDetail and IManuscriptStyle,
    /// so a change to one of those contracts usually has to be mirrored here. Subject members take
    /// a tableId that picks the per-scheme subject table. That id comes from the scheme-bound
    /// table, and passing the wrong one edits another group's chart. Several methods return an int
    /// as a result code, not a count. The shown code does not define those codes, so check the
    /// implementation before relying on a value. The scheme-bound subject enumeration table is
    /// built by CreateSubjectEnumTable, and GetSubjectEnumTableEntityViewId returns the view id
    /// bound to it.
    /// </summary>
    public interface IRunTimeCfsController : ICfsController
    {
        #region 科目参数表

        /// <summary>
        ///  删除清空科目
        /// </summary>
        /// <param name="code"></param>
        /// <param name="tableId"></param>
        int DeleteSubject(string code,int tableId);
        /// <summary>
        /// 修改科目
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tableId"></param>
        /// <returns></returns>
        int UpdateSubject(Subject model,int tableId);
        /// <summary>
        /// 验证科目参数表的引用关系
        /// </summary>
        /// <returns></returns>
        int VerifyApplaySubject(string code);
        /// <summary>
        /// 存在集团 对应的科目表
        /// 检查集团科目是否存在
        /// 
        /// </summary>
        /// <returns></returns>
        int ExistCldSystemById(int cldId);

        /// <summary>
        /// 插入一行数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tableId"></param>
        /// <returns></returns>
        int InsertSubject(Subject model, int tableId);

       /// <summary>
       /// 转换startime ,endtime 到datetime  类型
       /// </summary>
       /// <param name="lct"></param>
       /// <returns></returns>
        List<DateTime> ConvertStringTimeToDateTime(List<CldSystem> lct);
        /// <summary>
        /// 通过集团方案
        /// 建立表
        /// </summary>
        /// <param name="model"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        int CreateSubjectEnumTable(CldSystem model,int taskId);

        /// <summary>
        /// 得到科目表对应的枚举视图entityviewid
        /// </summary>
        /// <param name="cldId"></param>
        /// <returns></returns>
        int GetSubjectEnumTableEntityViewId(int cldId);

        /// <summary>
        /// 获取表顺序
        /// </summary>
        /// <returns></returns>
        int GetTableSequences();

        /// <summary>
        /// 获取晚于当前集团任务时间的相关集团id及其对应的任务时间
        /// </summary>
        /// <param name="cldId"></param>
        /// <returns></returns>
        List<DateTime> GetCorrelativeTaskBeginTime(int cldId);
        /// <summary>
        /// 获取集团科目表名字
        /// </summary>
        /// <param name="cldId"></param>
        /// <returns></returns>
        string GetSubjectTableName(int cldId);

        /// <summary>
        /// 检查相关集团
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int CheckCldSystemTask(CldSystem model);

        /// <summary>
        /// Overload that checks the scheme against a list of schemes already loaded by the caller.
        /// It avoids a second load, but the result is only as current as that list.
        /// </summary>
        int CheckCldSystemTask(List<CldSystem> lct, CldSystem model);

        /// <summary>
        /// 集团科目 被引用
        /// </summary>
        /// <returns></returns>
        int CldSystemIsUsed(int id);



        /// <summary>
        ///  存在集团
        /// </summary>
        /// <returns></returns>
        int ExistCldSystem(string name);
        #endregion

        #region 科目分组
        /// <summary>
        ///  表Id
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        List<Subject> GetSubjectListByTableId(int tableId);
        /// <summary>
        ///  
        /// </summary>
        /// <returns></returns>
        List<Subject> GetSubjectList(int tableId);

        /// <summary>
        /// 通过科目代码（父节点）获得对应 科目代码（子节点）集合
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        List<Subject> GetSubjectByCode(int tableId,string code);

        /// <summary>
        /// 获取所有的任务
        /// </summary>
        /// <returns></returns>
        IList<TaskDefine> GetAllTaskDefines();

        /// <summary>
        /// 调整方案获取接口
        /// </summary>
        /// <returns></returns>
        List<FormulaSchemeDefine> GetAllFormulaScheme();
        #endregion

        /// <summary>
        /// Creates an enumeration table with no arguments. Nothing in these contracts calls it.
        /// </summary>
        void CreateEnumTest();
        #region 合并科目
        #endregion
        /// <summary>
        /// 更新集团科目自定义属性表名
        /// </summary>
        /// <param name="newTree"></param>
        /// <param name="tableId"></param>
        void UpdateField(string newTree, int tableId);
        #region ICldSystemOp 成员

        /// <summary>
        /// Adds a scheme and returns an int. The overload below also takes a preset subject type
        /// and returns a bool, so the two report success differently.
        /// </summary>
        int AddCldSystem(CldSystem model);
        /// <summary>
        /// 创建集团方案
        /// </summary>
        /// <param name="model"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        bool AddCldSystem(CldSystem model, PresetSubjectType type);

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        int ModifyCldSystem(CldSystem model);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool DeleteCldSyatem(int id);

        /// <summary>
        /// 检索
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        CldSystem GetCldSystemById(int id);

        /// <summary>
        /// 常用查询
        /// </summary>
        /// <returns></returns>
        List<CldSystem> GetCldSystemList();

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        CldSystem GetCldSystemByTaskAndPeriod(int taskid, string period);
        /// <summary>
        /// Returns all group schemes as a DataTable. It is the untyped counterpart of
        /// GetCldSystemList.
        /// </summary>
        DataTable GetCldSystemDT();

        /// <summary>
        /// 检查更新的Task是否被相关集团绑定
        /// </summary>
        /// <param name="id"></param>
        int CheckCldSystemLinkTask(int id);

        #endregion

        #region 往来科目节点表


        /// <summary>
        /// 插入往来科目节点
        /// </summary>
        /// <param name="cttSubItem">CttSubItems</param>
        /// <returns>插入行的编码</returns>
        int InsertCttSubItem(CttSubItems cttSubItem);

        /// <summary>
        /// 删除往来科目合并节点
        /// </summary>
        /// <param name="cttSubItemId"></param>
        void DeleteCttSubItem(int cttSubItemId);

        /// <summary>
        /// 通过节点Id来批量删除所选往来科目节点
        /// </summary>
        /// <param name="cttSubItemIds"></param>
        void DeleteCttSubItems(IList<int> cttSubItemIds);

        /// <summary>
        /// 通过CFS系统Id获取多个往来科目合并节点
        /// </summary>
        /// <param name="cfsSysInfoId"></param>
        /// <returns></returns>
        IList<CttSubItems> GetCttSubItemsBySysInfoId(int cfsSysInfoId);

        /// <summary>
        /// 通过CFS系统Id获取多个往来科目合并节点
        /// </summary>
        /// <param name="cfsSysInfoId"></param>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        IList<CttSubItems> GetCttSubItemsBySysInfoAndRuleId(int cfsSysInfoId, int ruleId);

        /// <summary>
        /// 更新往来科目节点状态
        /// </summary>
        /// <param name="subItems"></param>
        void UpdateCttSubItemStatus(CttSubItems subItems);


        /// <summary>
        /// Loads one intercompany subject node by id.
        /// </summary>
        CttSubItems GetCttSubItemById(int cttSubItemId);

        /// <summary>
        /// Loads the intercompany nodes of a scheme. canCld filters on whether a node can take part
        /// in consolidation.
        /// </summary>
        IList<CttSubItems> GetCttSubItemBySysId(int cfsSysInfoId, bool canCld);

        /// <summary>
        /// Loads the intercompany nodes of a scheme for a single period.
        /// </summary>
        IList<CttSubItems> GetCttSubItemBySysIdAndPeriod(int cfsSysInfoId, string period);

        #endregion

        #region 规则表

        /// <summary>
        /// 插入规则信息
        /// </summary>
        /// <param name="rule">CFSRule</param>
        /// <returns>插入行的编码</returns>
        int InsertRule(CFSRule rule);

        /// <summary>
        /// 删除规则信息
        /// </summary>
        /// <param name="ruleId">规则编码</param>
        void DeleteRule(int ruleId);

        /// <summary>
        /// 修改规则信息
        /// </summary>
        /// <param name="rule">CFSRule</param>
        void UpdateRule(CFSRule rule);

        /// <summary>
        /// 获取所有Rule信息
        /// </summary>
        /// <returns>Datatable</returns>
        DataTable GetAllRule(int ruleGroupId);

        /// <summary>
        /// 获取所有的CFSRule
        /// </summary>
        /// <returns>所有的CFSRule</returns>
        IList<CFSRule> GetRuleList(int ruleGroupId);

        /// <summary>
        /// 交换执行顺序
        /// </summary>
        /// <param name="ruleId1">Rule1</param>
        /// <param name="ruleId2">Rule2</param>
        void ExchangeRuleOrder(int ruleId1, int ruleId2);

        /// <summary>
        /// 获取所有的父集报表分组
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        IList<FormGroup> GetFormGroupRootByTask(int taskId);

        /// <summary>
        /// 通过父编码获取其所有的子报表分组
        /// </summary>
        /// <param name="groupId">groupFormateId</param>
        /// <returns>FormGroup</returns>
        IList<FormGroup> GetChildFormGroupByGroupId(int groupId);

        /// <summary>
        /// 通过任务ID获取其下所有的报表
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        IList<FormDefine> GetAllFormDefineByTask(int taskId);

        /// <summary>
        /// 获取分组下的所有报表
        /// </summary>
        /// <param name="groupId">groupId</param>
        /// <param name="isRecursion">是否递归，</param>
        /// <returns>FormDefine</returns>
        IList<FormDefine> GetAllFormDefineByGroup(int groupId, bool isRecursion);

        #endregion

        #region 规则集合表

        /// <summary>
        /// 插入规则集合信息
        /// </summary>
        /// <param name="ruleGroup">CFSRuleGroup</param>
        /// <returns>插入行的编码</returns>
        int InsertRuleGroup(CFSRuleGroup ruleGroup);

        /// <summary>
        /// 删除规则集合信息
        /// </summary>
        /// <param name="ruleGroupId">规则集合编码</param>
        void DeleteRuleGroup(int ruleGroupId);

        /// <summary>
        /// 修改规则集合信息
        /// </summary>
        /// <param name="ruleGroup">CFSRuleGroup</param>
        void UpdateRuleGroup(CFSRuleGroup ruleGroup);

        /// <summary>
        /// 获取所有RuleGroup信息
        /// </summary>
        /// <returns>Datatable</returns>
        DataTable GetAllRuleGroupBySetupID(int sysId);

        /// <summary>
        /// 获取所有RuleGroup信息
        /// </summary>
        /// <returns>Datatable</returns>
        DataTable GetAllSubRuleGroup(int ruleGroupId);

        /// <summary>
        /// 交换执行顺序
        /// </summary>
        /// <param name="ruleGroupId1">RuleGroup1</param>
        /// <param name="ruleGroupId2">RuleGroup2</param>
        void ExchangeRuleGroupOrder(int ruleGroupId1, int ruleGroupId2);

        /// <summary>
        /// 获取所有在顶层的SequenceGroup
        /// </summary>
        /// <returns></returns>
        IList<CFSRuleGroup> GetAllSuperRuleGroupList(int sysId);
        /// <summary>
        /// 在套账编制的时候获取所有的规则集合
        /// </summary>
        /// <param name="ruleGroupId"></param>
        /// <returns></returns>
        IList<CFSRuleGroup> GetAllSubRuleGroupList(int ruleGroupId);
        

        #endregion

        #region 规则明细表

        /// <summary>
        /// 插入规则明细信息
        /// </summary>
        /// <param name="ruleDetail">CFSRuleDetail</param>
        /// <returns>插入行的编码</returns>
        int InsertRuleDetail(CFSRuleDetail ruleDetail);

        /// <summary>
        /// 删除规则明细信息
        /// </summary>
        /// <param name="ruleDetailId">规则明细编码</param>
        void DeleteRuleDetail(int ruleDetailId);

        /// <summary>
        /// 修改规则明细信息
        /// </summary>
        /// <param name="ruleDetail">CFSRuleDetail</param>
        void UpdateRuleDetail(CFSRuleDetail ruleDetail);

        /// <summary>
        /// 获取所有RuleDetail信息
        /// </summary>
        /// <returns>Datatable</returns>
        DataTable GetAllRuleDetail(int ruleId);

        /// <summary>
        /// 交换执行顺序
        /// </summary>
        /// <param name="ruleDetailId1">RuleDetail1</param>
        /// <param name="ruleDetailId2">RuleDetail2</param>
        void ExchangeRuleDetailOrder(int ruleDetailId1, int ruleDetailId2);

        /// <summary>
        /// 父集SetupId或子集SetupId
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        IList<CompanySln> GetCompanyVersions(int taskId, string period);

        /// <summary>
        /// 根据任务和期间获取集团系统Id
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        int GetSysIdByTaskAndPeriod(int taskId, string period);

        /// <summary>
        /// 根据集团系统Id获取集团系统实体
        /// </summary>
        /// <param name="cldSysId"></param>
        /// <returns></returns>
        CldSystem GetSysInfoById(int cldSysId);
        #endregion

        #region 存储表
        /// <summary>
        /// 获取临时区表Sequence
        /// </summary>
        /// <returns></returns>
        List<CldTableList> GetCldTableList();

        /// <summary>
        /// 添加临时区表Sequence
        /// </summary>
        /// <param name="cldtable"></param>
        /// <returns></returns>
        int InsertCldTable(CldTableList cldtable);

        /// <summary>
        /// 将未使用的临时区数据全部删除
        /// </summary>
        void DeleteAllCldTable();

        /// <summary>
        /// 根据临时区表ID删除临时区表数据
        /// </summary>
        /// <param name="tdid"></param>
        void DeleteCldTableByStoreId(int tdid);

        /// <summary>
        /// 根据集团记录表类型获取集团记录表
        /// </summary>
        /// <param name="cldTableType"></param>
        /// <returns></returns>
        List<CldTableList> GetCldTableListByTableType(CldTableType cldTableType);

        /// <summary>
        /// 根据ID获取集团记录表数据
        /// </summary>
        /// <param name="td_id"></param>
        /// <returns></returns>
        CldTableList GetCldTableListById(int td_id);


        /// <summary>
        /// 通过Id 批量查询集团记录表
        /// </summary>
        /// <param name="tablelist"></param>
        /// <returns></returns>
        IList<CldTableList> GetCldTableListByIds(List<int> tablelist);


        #endregion

        #region 主体公司合并状态表

        /// <summary>
        /// 插入主体公司合并状态表
        /// </summary>
        /// <param name="compCldStatus"></param>
        bool InsertCompCldStatus(CompCldStatus compCldStatus);

        /// <summary>
        /// 更新主体公司合并状态表
        /// </summary>
        /// <param name="compCldStatus"></param>
        void UpdateCompCldStatus(CompCldStatus compCldStatus);

        /// <summary>
        /// 删除非抵消公司合并状态
        /// </summary>
        /// <param name="compVersionId"></param>
        /// <param name="dwzdm"></param>
        /// <param name="period"></param>
        /// <param name="taskId"></param>
        /// <param name="dataArea"></param>
        void DeleteCompCldStatus(int compVersionId, string dwzdm, string period, int taskId, string dataArea);

        /// <summary>
        /// 对应公司的状态
        /// </summary>
        /// <param name="compVersionId"></param>
        /// <param name="dwzdm"></param>
        /// <param name="period"></param>
        /// <param name="taskId"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        CompCldStatus GetStatus(int compVersionId, string dwzdm, string period, int taskId, string dataArea);

        /// <summary>
        /// 所有公司
        /// </summary>
        /// <param name="compVersionId"></param>
        /// <param name="entityList"></param>
        /// <param name="period"></param>
        /// <param name="taskId"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        List<CompCldStatus> GetEntitysStatus(int compVersionId, List<string> entityList, string period, int taskId, string dataArea);

        #endregion

        #region 规则集合、规则、规则详细

        /// <summary>
        /// 获取规则集合
        /// </summary>
        /// <param name="ruleGroupID"></param>
        /// <returns></returns>
        CFSRuleGroup GetRuleGroupByID(int ruleGroupID);

        /// <summary>
        /// 通过ID获取规则。
        /// </summary>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        CFSRule GetRuleByID(int ruleId);

        #endregion
        #region 校验是否重复
        /// <summary>
        /// 方法重用
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        bool CheckRuleNameIsExist(CFSRule rule);


        /// <summary>
        /// 方法重用
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        bool CheckRuleGroupNameIsExist(CFSRuleGroup group);

        #endregion

        #region 集团系统方案
        /// <summary>
        /// 获取科目的编码以及之前对应的名称
        /// 调用页面：自动合并规则与科目设置
        /// </summary>
        /// <param name="cldId"></param>
        /// <returns></returns>
        List<Subject> GetDefaultSubjectVersion(int cldId);
        /// <summary>
        /// 当集团任务发生变化非默认时候修改科目
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        bool ModifySubjectVersion(int tableId);

        /// <summary>
        /// 获取设置了任务规则方向的抵消科目编码
        /// </summary>
        /// <returns></returns>
        IList<string> GetAllSubjectCodesUsedInOtherComegoRules(int ruleID);

        /// <summary>
        /// 根据规则的ID和关联方案的ID获取设置了规则方向的抵消科目编码
        /// </summary>
        /// <param name="ruleID"></param>
        /// <param name="cldSetupID"></param>
        /// <returns></returns>
        IEnumerable<string> GetAllSubjectCodesUsedInOtherComegoRules(int ruleID, int cldSetupID);

        /// <summary>
        /// 判断规则是否允许删除
        /// </summary>
        /// <param name="rule">规则</param>
        /// <returns></returns>
        bool IsRuleUsed(CFSRule rule);

        /// <summary>
        /// 使用任务得到其他相关的集团信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        IList<CldSystem> GetCorrelativeTaskByTaskId(int taskId);

        /// <summary>
        /// 判断规则组是否允许删除
        /// </summary>
        /// <param name="ruleGroupID">规则组编码</param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool IsRuleGroupCanDelete(int ruleGroupID, out string message);

        #endregion

        /// <summary>
        /// 修改每个集团的科目
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tableId"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        int UpdateSubject(Subject model, int tableId, string code);

        /// <summary>
        ///规则配置科目(规则配置科目(当集团方案发生变化时使用，单个批量处理均可))
        /// </summary>
        /// <param name="addedRuleDetails"></param>
        /// <param name="modifiedRuleDetails"></param>
        /// <param name="deletedRuleDetailIds"></param>
        void DoRuleDetailSubjectConfiguration(List<CFSRuleDetail> addedRuleDetails, List<CFSRuleDetail> modifiedRuleDetails, List<int> deletedRuleDetailIds);


        /// <summary>
        /// 检测相关集团是否被绑定
        /// </summary>
        /// <param name="correlativeTaskId"></param>
        /// <returns></returns>
        int CheckCorrelativeBind(int correlativeTaskId);

        /// <summary>
        /// 为科目模板建表
        /// </summary>
        /// <param name="model"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        string CreateSubjectTable(CldSystem model, int taskId);

        /// <summary>
        /// 向表中插入数据
        /// </summary>
        /// <param name="subjects"></param>
        /// <param name="tableId"></param>
        /// <returns></returns>
        int InserSubjectList(List<Subject> subjects, int tableId);
        /// <summary>
        /// A second single-row subject insert, next to InsertSubject and the batch
        /// InserSubjectList. All three take the same tableId.
        /// </summary>
        int InsertSubject2(Subject model, int tableId);

        /// <summary>
        /// 表存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        bool TableExist(string tableName);

        /// <summary>
        /// 根据生成方式获取往来科目节点
        /// </summary>
        /// <param name="cfsSysInfoId"></param>
        /// <param name="period"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        IList<CttSubItems> GetCttSubItemByMode(int cfsSysInfoId, string period, ProduceType mode);

        #region 合并报表稿纸
        /// <summary>
        /// These worksheet style members repeat IManuscriptStyle and IManuscriptStyleDetail, and
        /// the two sets must stay in step. Two of them exist only here: SubjectSearch, which
        /// filters a scheme's subjects by the fields set on the Subject example, and
        /// GetSubjectCategorysBySystemId.
        /// </summary>
        List<ManuscriptStyle> GetAllManuscriptStyles(int cldSystemId);
        int AddManuscriptStyle(ManuscriptStyle model);
        int UpdateManuscriptStyle(ManuscriptStyle model);
        int DeleteManuscriptStyle(int id);
        int AddManuscriptStyleDetail(ManuscriptStyleDetail model);
        int DeleteManuscriptStyleDetail(int id); 
        int UpdateManuscriptStyleDetail(ManuscriptStyleDetail model);
        List<ManuscriptStyleDetail> GetManuscriptStyleDetails(int id);
        int ExistSubjectName(int manuscriptStyleId, string subjectTitle);
        ManuscriptStyleDetail GetManuscriptStyleDetailById(int id);
        List<Subject> SubjectSearch(Subject subject, int cldSystenId);
        List<Subject> GetSubjectCategorysBySystemId(int cldSystemId);
        #endregion
        /// <summary>
        /// This overload deletes every detail row of one type under a worksheet style. The
        /// single-argument overload deletes one detail row by its id.
        /// </summary>
        int DeleteManuscriptStyleDetail(int manuscriptStyleId, int type);
        /// <summary>
        /// Looks up store tables by form id.
        /// </summary>
        IList<CldTableList> GetCldTableListByFormId(int formId);
    }
}
