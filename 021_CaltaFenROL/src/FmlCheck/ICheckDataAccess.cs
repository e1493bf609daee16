using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.FmlCheck.CheckBusiness;

namespace CaltaFen.ROL.FmlCheck
{
    /// <summary>
    /// Stores and reads check runs. A run holds its base record, the formulas taken part, per-unit
    /// counts, error details and user explanations. All rows are keyed by the run's Guid.
    /// </summary>
    public interface ICheckDataAccess
    {
        #region Dao
        /// <summary>
        /// The data access object used by every query. Replace it through SetDao.
        /// </summary>
        IDao GetDao
        {
            get;
        }

        /// <summary>
        /// 真实校验后，取数据库中的校验记录，并做处理
        /// </summary>
        /// <param name="checkId"></param>
        void DealCheckRecord(System.Guid checkId);

        /// <summary>
        /// 供临时下线设置数库中的校验记录
        /// </summary>
        void DealAllCheckRecord();

        /// <summary>
        /// 供临时下线设置数库中的校验记录
        /// 增加用户权限校验，只使用当前用户的校验记录
        /// </summary>
        /// <param name="uCode">用户id</param>
        void DealAllCheckRecordByUser(string uCode);

        /// <summary>
        /// 更新主键对应的校验备注
        /// </summary>
        /// <param name="checkId"></param>
        /// <param name="title"></param>
        void UpdataCheckTitle(System.Guid checkId, string title);

        /// <summary>
        /// 读取记录基本信息，FORMULACHECKDATA_T
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        ICheckBaseInfo ReadCheckBaseInfo(System.Guid checkId);

        /// <summary>
        /// 读取记录参与校验的公式，FORMULACHECKFML_T
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        IList<ICheckFormulaInfo> ReadCheckFormulaInfo(System.Guid checkId);

        /// <summary>
        /// 读取详细校验结果，FORMULACHECKDETAIL_T
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        IList<ICheckErrorInfo> ReadCheckErrorInfo(System.Guid checkId);

        /// <summary>
        /// 读取详细校验结果，FORMULACHECKDETAIL_T
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        IList<ICheckErrorExplain> ReadCheckErrorExplain(System.Guid checkId);

        /// <summary>
        /// 读取单位表的校验结果，FORMULACHECKENTITYDATA_T
        /// </summary>
        /// <param name="entityErrorQueryConditon"></param>
        /// <returns></returns>
        IList<ICheckEntityInfo> ReadCheckEntityInfo(EntityErrorDetailQueryCondition entityErrorQueryConditon);

        /// <summary>
        /// 获取有错误的单位数，此方法依赖于ReadCheckEntityInfo，和ReadCheckEntityInfo传入的条件进行统计
        /// 所以，一定保证在调用此方法之前，先行用同一个查询条件调用ReadCheckEntityInfo，否则无在结果。
        /// </summary>
        /// <returns></returns>
        int GetEntityCount(EntityErrorDetailQueryCondition entityErrorQueryConditon);

        /// <summary>
        /// 读取当前所有的记录信息，FORMULACHECKDATA_T
        /// </summary>
        /// <returns></returns>
        IList<ICheckBaseInfo> ReadAllCheckInfo();

        /// <summary>
        /// 读取制定用户所有的记录信息，FORMULACHECKDATA_T
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        IList<ICheckBaseInfo> ReadAllCheckInfo(int userId);

        /// <summary>
        /// 读取指定用户最新一次校验的记录
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        Guid GetLatestCheckId(int userId);

        /// <summary>
        /// 读取所有记录ICheckBaseInfo
        /// </summary>
        /// <returns></returns>
        IList<ICheckBaseInfo> QueryCheckInfoByTime();

        /// <summary>
        /// 读取所有记录ICheckBaseInfo
        /// </summary>
        /// <returns></returns>
        IList<ICheckBaseInfo> QueryCheckInfo();
        #endregion 读取

        #region 公式校验结果分组统计

        /// <summary>
        /// 获取错误信息说明中动态加载的参数map
        /// </summary>
        /// <param name="errorId"></param>
        /// <returns></returns>
        string[] GetErrorExplainParam(Guid errorId, string userCode);

        /// <summary>
        /// 获取错误信息的校验方案
        /// </summary>
        /// <param name="errorId">错误信息ID</param>
        /// <returns></returns>
        ICheckBaseInfo GetCheckBaseInfoByErrorId(Guid errorId);

        /// <summary>
        /// 获取校验错误单位表、公式、公式错误统计
        /// </summary>
        /// <param name="entityQueryCondition"></param>
        /// <returns></returns>
        int GetEntityErrorInfoCount(EntityErrorDetailQueryCondition entityQueryCondition);

        /// <summary>
        /// 获取校验错误单位表示错误报表统计
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        int GetFormErrorInfoCount(FormErrorDetailQueryCondition condition);

        /// <summary>
        /// 获取校验结果单位-报表-公式
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        IEntityErrorManager GetFormErrorInfo(FormErrorDetailQueryCondition condition);

        /// <summary>
        /// 获取校验结果单位-公式表
        /// </summary>
        /// <param name="entityQueryCondition"></param>
        /// <returns></returns>
        IEntityErrorManager GetEntityErrorInfo(EntityErrorDetailQueryCondition entityQueryCondition);


        /// <summary>
        /// 获取公式错误对应的公式定义
        /// </summary>
        /// <returns></returns>
        List<FormulaDefine> GetVerifyErrorFormula(IContext context, int taskId, string period, string dataArea, string entityKey, int fmlSchemeId, out List<int> canntFindFormulaIds);

        /// <summary>
        /// Batch form of the single-unit lookup. The result is keyed by unit key, and ids of
        /// formulas that can no longer be found are returned through the out list.
        /// </summary>
        IDictionary<string, List<FormulaDefine>> GetVerifyErrorFormula(IContext context, int taskId, string period, string dataArea, List<string> entityKeys, int fmlSchemeId, out List<int> canntFindFormulaIds);

        /// <summary>
        /// 获取各类公式的错误单位数量
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        Dictionary<int, int> GetEachFmlTypeEntityCount(System.Guid checkId);

        /// <summary>
        /// 获取公式方案中各类公式数量
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        Dictionary<int, int> GetEachFmlTypeFmlCount(System.Guid checkId);

        /// <summary>
        /// 根据公式统计查询方式获取统计结果，先查询公式存储的统计时窗口，再根据方式统计
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        Dictionary<int, Dictionary<int, List<string[]>>> GetStaticsFormulaInfo(System.Guid checkId, Dictionary<int, int> staticCount);

        /// <summary>
        /// 根据录入查询表方式统计结果
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        Dictionary<string, Dictionary<int, List<string[]>>> GetStaticsFormInfo(System.Guid checkId, Dictionary<string, int> staticCount);

        /// <summary>
        /// Returns rows keyed by report id for the reports that have errors under the given
        /// condition.
        /// </summary>
        Dictionary<int, string[]> GetErrorForm(FormErrorDetailQueryCondition condition);
        /// <summary>
        /// Returns rows keyed by formula id for the failing formulas under the report condition.
        /// </summary>
        Dictionary<int, string[]> GetFmlErrorByForm(FormErrorDetailQueryCondition condition);

        /// <summary>
        /// 获取错误单位下报错相同的公式聚合后信息
        /// </summary>
        /// <param name="checkId"></param>
        /// <param name="startIndex"></param>
        /// <param name="count"></param>
        /// <returns>
        /// string:公式ID
        /// Dictionary<int,string[]>：int = 0时数组代表公式名称和公式表达式、1时代表报错次数 2单位总数
        /// </returns>
        Dictionary<string, Dictionary<int, string[]>> GetResultGroupByFml(Guid checkId, int startIndex, int count);

        /// <summary>
        /// Returns the units that failed, grouped per formula. Use GetEntityErrorByFmlCount with
        /// the same condition when paging.
        /// </summary>
        IEntityErrorManager GetEntityErrorByFml(EntityErrorDetailQueryConditionByFormula condition);

        /// <summary>
        /// Total for the paging done by GetEntityErrorByFml under the same condition.
        /// </summary>
        int GetEntityErrorByFmlCount(EntityErrorDetailQueryConditionByFormula condition);

        #endregion

        #region 错误说明

        /// <summary>
        /// Returns error explanations for one unit, formula, dimension combination and wildcard
        /// index. When getAllUserExplain is false, the result may be limited to fewer users'
        /// explanations.
        /// </summary>
        Dictionary<string, CheckErrorExplainInfo> GetErrorExplain(string entityKey, int fmlId, string dataKeyInfo, string wildcardNumInfo, bool getAllUserExplain);

        #endregion

        #region 写入

        /// <summary>
        /// 写入记录基本信息，FORMULACHECKDATA_T
        /// </summary>
        /// <param name="checkBaseInfo">校验结果基本信息</param>
        void WriteCheckBaseInfo(ICheckBaseInfo checkBaseInfo);

        /// <summary>
        /// 写入参与校验的公式信息，FORMULACHECKFML_T
        /// </summary>
        /// <param name="checkFormulaInfos">公式信息集合</param>
        void WriteCheckFormulaInfo(IList<ICheckFormulaInfo> checkFormulaInfos);

        /// <summary>
        /// 写入单位检测信息，FORMULACHECKENTITYDATA_T
        /// 供电商使用，外键FormId=0
        /// </summary>
        /// <param name="checkEntityInfos"></param>
        void WriteCheckEntityInfo(IContext context, int taskId, string period, string dataArea, IList<ICheckEntityInfo> checkEntityInfos);

        /// <summary>
        /// 写入详细校验结果，FORMULACHECKDETAIL_T
        /// </summary>
        /// <param name="checkErrorInfos"></param>
        void WriteCheckErrorInfo(IList<ICheckErrorInfo> checkErrorInfos);

        /// <summary>
        /// 写入公式相关说明
        /// </summary>
        /// <param name="checkErrorExplains"></param>
        void WriteCheckExplain(IList<ICheckErrorExplain> checkErrorExplains);

        /// <summary>
        /// 写入校验单位-公式错误说明
        /// </summary>
        /// <param name="checkErrorExplain"></param>
        /// <param name="checkOldErrorExplain"></param>
        void UpdataCheckExplain(ICheckErrorExplain checkErrorExplain, ICheckErrorExplain checkOldErrorExplain);

        /// <summary>
        /// Deletes the explanation that matches the key fields of the given item.
        /// </summary>
        void DeleteCheckExplain(ICheckErrorExplain checkErrorExplain);

        /// <summary>
        /// Deletes the earlier stored explanation that matches the given item.
        /// </summary>
        void DeleteCheckExplainOld(ICheckErrorExplain checkErrorExplain);

        #endregion

        #region 工具方法

        /// <summary>
        /// 获取一个guid
        /// </summary>
        System.Guid GetCheckId();

        /// <summary>
        /// 获取一个guid，为效率，不生成实体
        /// </summary>
        Guid GetErrorId();

        /// <summary>
        /// Replaces the data access object used by all later calls on this instance.
        /// </summary>
        void SetDao(IDao _dao);

        /// <summary>
        /// 引用此路径，以保证启动时，检查出来的问题能够通过点击链接跳转回来
        /// </summary>
        IEntityTable GetEntityTable(Guid checkId, IContext iContext);

        /// <summary>
        /// 用于传递任务id分支的入口判断
        /// </summary>
        IEntityTable GetEntityTableByTaskId(int taskId, string period, IContext iContext);

        #endregion

        #region 工作流

        /// <summary>
        /// Pages through errors that have explanations, for the given units. Start and count select
        /// the window.
        /// </summary>
        IEntityErrorManager GetEntityErrorWithErrorExplain(List<string> entityKeyInfo, int start, int count);

        /// <summary>
        /// Returns which of the given units have error explanations in the period.
        /// </summary>
        List<string> GetEntitysWithErrorExplain(List<string> entityKeyInfo, string period);

        /// <summary>
        /// Same as the list overload, but the units are taken from an entity table.
        /// </summary>
        List<string> GetEntitysWithErrorExplain(IEntityTable entityTable, string period);

        /// <summary>
        /// Total number of errors with explanations for the given units. Use it to page
        /// GetEntityErrorWithErrorExplain.
        /// </summary>
        int GetEntityErrorCountWithErrorExplain(List<string> entityKeyInfo);

        #endregion

        #region 报表回写
        /// <summary>
        /// 根据taskId，period,dataArea,fmlId查询校验，返回现有的校验结果ICheckBaseInfo的list
        /// </summary>
        /// <returns>List<ICheckBaseInfo></returns>
        List<ICheckBaseInfo> QueryCheck(int taskId, string period, string dataArea, int fmlId, List<string> entityKeys, List<string> userIds, IList<string> taskIdStrRange);
        #endregion
    }

	/// <summary>
	/// Header record of one check run, read from or written to the base check table.
	/// </summary>
	public interface ICheckBaseInfo
    {
        /// <summary>
        /// /校验记录ID
        /// </summary>
        System.Guid CheckGuid
        {
            // Primary key of the run. Formula, unit, detail and explanation rows all refer to it.
            get;
        }
        /// <summary>
        /// /校验执行时间
        /// </summary>
        string CheckTime
        {
            get;
        }
        /// <summary>
        /// /被校验的任务的ID
        /// </summary>
        int TaskId
        {
            get;
        }
        /// <summary>
        /// /校验描述
        /// </summary>
        string CheckDesc
        {
            get;
        }
        /// <summary>
        /// 公式方案ID
        /// </summary>
        int FormulaSchemeId
        {
            get;
        }
        /// <summary>
        /// 公式方案IDS
        /// </summary>
        string FormulaSchemeIds
        {
            get;
        }
        /// <summary>
        /// 公式方案标题
        /// </summary>
        string FormulaSchemeTitle
        {
            get;
        }
        /// <summary>
        /// 公式方案版本
        /// </summary>
        string FormulaSchemeVersion
        {
            get;
        }
        /// <summary>
        /// 单位数json统计
        /// </summary>
        string EntityStaticCount { get; set; }
        /// <summary>
        /// 录入查询表(报表)json统计
        /// </summary>
        string FormStaticCount { get; set; }

        /// <summary>
        /// 校验时期
        /// </summary>
        string CheckPeriod { get; set; }
        /// <summary>
        /// 时期代码
        /// </summary>
        string PeriodCode
        {
            get;
        }
        /// <summary>
        /// 时期标题
        /// </summary>
        string PeriodTitle { get; }


        /// <summary>
        /// Sets the period from its title and code together, so that PeriodTitle and PeriodCode
        /// stay consistent.
        /// </summary>
        string SetCheckPeriod(string periodTitle, string periodCode);

        /// <summary>
        /// 此次校验的所包含的公式类型
        /// </summary>
        string fmlType { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        int UserId { get; set; }

        /// <summary>
        /// 校验数据区域
        /// </summary>
        string DataAreaCode { get; set; }

    }
    
	/// <summary>
	/// One failed evaluation of a formula for a unit, at one dimension combination and wildcard
	/// index.
	/// </summary>
	public interface ICheckErrorInfo
    {
        /// <summary>
        /// 公式校验错误ID
        /// </summary>
        System.Guid ErrorId
        {
            // Unique per error row. Explanations and explanation parameters are looked up by it.
            get;
        }
        /// <summary>
        /// 校验记录ID
        /// </summary>
        System.Guid CheckId
        {
            get;
        }
        /// <summary>
        /// 维度组合
        /// </summary>
        string DataKeyInfo
        {
            get;
        }

        /// <summary>
        /// 公式ID
        /// </summary>
        int FormulaId
        {
            get;
        }

        /// <summary>
        /// 顺序号
        /// </summary>
        int ErrorOrder
        {
            // Position used to keep the errors of a run in a stable display order.
            get;
        }

        /// <summary>
        /// 校验结果
        /// </summary>
        string ErrorData
        {
            get;
        }

        /// <summary>
        /// 公式名称
        /// </summary>
        string FmlExplain
        {
            get;
        }

        /// <summary>
        /// 公式表达式
        /// </summary>
        string ErrorExpr
        {
            get;
        }

        /// <summary>
        /// 单位表key
        /// </summary>
        string EntityKey
        {
            get;
        }

        /// <summary>
        /// 通配符下标
        /// </summary>
        string WildcardNumInfo
        {
            get;
        }
    }
    
	/// <summary>
	/// One formula that took part in a run, with the report it belongs to and its kind.
	/// </summary>
	public interface ICheckFormulaInfo
    {
        /// <summary>
        /// 校验记录ID
        /// </summary>
        System.Guid CheckId
        {
            get;
        }
        
		/// <summary>
        /// 公式ID
        /// </summary>
        int FormulaId
        {
            get;
        }
        
		/// <summary>
        /// 公式所属查询录入表ID
        /// </summary>
        int FmlFormId
        {
            get;
        }
        /// <summary>
        /// 公式所属查询录入表Title
        /// </summary>
        string FmlFormTitle 
        {
            get;
        }
        
		/// <summary>
        /// 公式描述
        /// </summary>
        string FmlDesc
        {
            get;
        }

        /// <summary>
        /// 公式类型
        /// </summary>
        FormulaCheckKind fmlKind
        {
            get;
        }

        /// <summary>
        /// 是否影响报告指标
        /// </summary>
        bool IsInfluenceReport
        {
            get;
        }
       
    }
    
	/// <summary>
	/// Error, warning and prompt counts for one unit in one run.
	/// </summary>
	public interface ICheckEntityInfo
    {
        /// <summary>
        /// 校验结果ID
        /// </summary>
        System.Guid CheckId
        {
            get;
        }
        
		/// <summary>
        /// 单位表的ID
        /// </summary>
        string EntityKey
        {
            get;
        }
        
		/// <summary>
        /// 单位表的描述
        /// </summary>
        string EntityTitle
        {
            get;
        }
        
		/// <summary>
        /// 数据版本
        /// </summary>
        string DataVersion
        {
            get;
        }
        /// <summary>
        /// 此单位一共有多少条错误
        /// </summary>
        int ErrorCount
        {
            // Increased by AddErrorCount. Warnings and prompts have their own counters.
            get;
        }
        /// <summary>
        /// 此单位一共有多少条警告
        /// </summary>
        int WarningCount
        {
            get;
        }
        
		/// <summary>
        /// 此单位一共有多少条提示
        /// </summary>
        int PromptCount
        {
            get;
        }

        /// <summary>
        /// 此单位一共有多少条错误
        /// </summary>
        void AddErrorCount();
        /// <summary>
        /// 此单位一共有多少条警告
        /// </summary>
        void AddWarningCount();
        
		/// <summary>
        /// 此单位一共有多少条提示
        /// </summary>
        void AddPromptCount();
		
    }
    
	/// <summary>
	/// A user's explanation of an error. It is matched by unit, formula, dimension combination and
	/// wildcard index, not by error id, so it can apply to later runs.
	/// </summary>
	public interface ICheckErrorExplain
    {
        /// <summary>
        /// 维度组合
        /// </summary>
        string DataKeyInfo
        {
            get;
        }
        
		/// <summary>
        /// 公式ID
        /// </summary>
        int FormulaId
        {
            get;
        }
        
		/// <summary>
        /// 错误说明
        /// </summary>
        string ErrorDesc
        {
            get;
        }
        
		/// <summary>
        /// 单位表key
        /// </summary>
        string EntityKey
        {
            get;
        }

        /// <summary>
        /// 通配符下标
        /// </summary>
        string WildcardNumInfo
        {
            get;
        }
        
		/// <summary>
        /// 添加时间
        /// </summary>
        DateTime AddTime
        {
            get;
        }
        
		/// <summary>
        /// 用户编码
        /// </summary>
        string UserCode
        {
            get;
        }

    }
    
    /// <summary>
    /// One formula error shown under a report in the unit, then report, then formula tree.
    /// </summary>
    public interface IFormulaErrorInfo
    {
        /// <summary>
        /// 校验结果
        /// </summary>
        string ErrorData
        {
            get;
        }
        /// <summary>
        /// 错误ID
        /// </summary>
        System.Guid ErrorId
        {
            get;
        }

        /// <summary>
        /// 检查公式类型
        /// </summary>
        FormulaCheckKind FmlType
        {
            get;
        }

        /// <summary>
        /// 表达式
        /// </summary>
        string FmlExpr
        {
            get;
        }

        /// <summary>
        /// 列名
        /// </summary>
        string FmlCode
        {
            get;
        }

        /// <summary>
        /// 公式ID
        /// </summary>
        int FmlId
        {
            get;
        }

        /// <summary>
        /// 报错位置
        /// </summary>
        string DataKeyInfo
        {
            get;
        }

        /// <summary>
        /// 错误说明
        /// </summary>
        string FmlExplain
        {
            get;
        }

        /// <summary>
        /// 通配符下标
        /// </summary>
        string WildcardNumInfo
        {
            get;
        }
    }

    /// <summary>
    /// 报错公式管理类,公式校验检核结果
    /// </summary>
    public interface IFormErrorInfo
    {
        /// <summary>
        /// 报表ID
        /// </summary>
        int FormId
        {
            get;
        }

        /// <summary>
        /// 报表名称
        /// </summary>
        string FormTitle
        {
            get;
        }

        /// <summary>
        /// 当前报表下所有公式校验错误ID
        /// </summary>
        /// <returns>公式校验错误Ids</returns>
        Dictionary<Guid, IFormulaErrorInfo> FormulaErrorInfo
        {
            get;
        }

        /// <summary>
        /// Adds an error keyed by its ErrorId. Duplicate ids must be avoided if the implementation
        /// uses Dictionary.Add.
        /// </summary>
        void AddFormulaErrorInfo(IFormulaErrorInfo formulaErrorInfo);
    }

    /// <summary>
    /// Groups a unit's errors by report id, within one run.
    /// </summary>
    public interface IEntityErrorInfo
    {
        Guid CheckId
        {
            get;
        }

        string EntityKey
        {
            get;
        }

        string EntityTitle
        {
            get;
        }

        /// <summary>
        /// 根据公式方案维度顺序记录所有报表
        /// 索引键值：报表ID
        /// 内容：对应报表的公式校验错误管理
        /// </summary>
        Dictionary<int, IFormErrorInfo> FormErrorInfo
        {
            get;
        }
        
        /// <summary>
        /// Adds a report keyed by its FormId. Duplicate ids must be avoided if the implementation
        /// uses Dictionary.Add.
        /// </summary>
        void AddIFormErrorInfo(IFormErrorInfo formInfo);
    }

    /// <summary>
    /// Root of the unit, then report, then formula tree that the error queries return.
    /// </summary>
    public interface IEntityErrorManager
    {
        /// <summary>
        /// 索引键值：单位KEY
        /// 内容：单位错误管理
        /// </summary>
        Dictionary<string, IEntityErrorInfo> EntityErrorInfo
        {
            get;
        }

        /// <summary>
        /// Adds a formula error and creates the unit and report nodes along its path as needed.
        /// </summary>
        void AddEntityErrorInfo(IEntityErrorInfo entityErrorInfo, IFormErrorInfo formErrorInfo, IFormulaErrorInfo formulaErrorInfo);
    }

    /// <summary>
    /// Count of errors for one formula code, used in the statistics view.
    /// </summary>
    public interface IStFormulaInfo
    {
        /// <summary>
        /// 公式表达式
        /// </summary>
        string FormulaExpr { get; set; }

        /// <summary>
        /// 公式类型
        /// </summary>
        FormulaCheckKind kind { get; set; }

        /// <summary>
        /// 当前公式编码报错的条数
        /// </summary>
        int count { get; set; }
    }

}
