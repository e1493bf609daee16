using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.Definitions;
using System.Collections;
using CaltaFen.ROL.BLL.Datas;
using CaltaFen.ROL.BLL.AuditMultiCust;
using CaltaFen.ROL.UI.Controls.Grid;
using IDataRow = CaltaFen.ROL.DataAccess.IDataRow;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL.FinalAccountsAudit.Interface
{
    /// <summary>
    /// 执行决算审核时调用的与外部业务密切相关的委托
    /// </summary>
    public interface IFinalAccounts
    {
        /// <summary>
        /// 获取模型类型为UserDefineModel的模型所配置的回写字段信息
        /// </summary>
        /// <returns>字典:该字典对象的Key值为基础数据和数据分析模型代码;
        /// 该字典对象的Value值为基础数据和数据分析模型对应FMDM中的字段对象</returns>
        Dictionary<string, FieldDefine> GetWriteBackFieldsForUserDefineModel(IContext context, string modelCode);

        /// <summary>
        /// 创建决算审核的基础数据维度审核表或数据分析维度审核表
        /// </summary>
        /// <param name="modelCode">模型代码</param>
        /// <returns>不为空,返回决算审核表的名称;反之,说明创建决算审核表失败</returns>
        string GetModeCodeForWriteBackModel(AuditModels auditModel, int taskID, int formulaSchemeID, string queryModalTitle);

        /// <summary>
        /// 查询决算审核模块回写的类型，如果类型为审核模块回写的类型，则行不置灰
        /// </summary>
        /// <returns></returns>
        bool JudgeCanActAuditWriteBack(IContext context);

        /// <summary>
        /// 判断实体对象是否已经被指定为可以进行调整的对象
        /// </summary>
        /// <param name="entityKey">实体对象的主键</param>
        /// <param name="taskID">任务ID</param>
        /// <param name="period">上传批次</param>
        /// <param name="dataArea">上传批次数据库</param>
        /// <returns>true:可进行调整对象;false:不可进行调整对象(不存在或已确认)</returns>
        bool JudgeCanActAuditWriteBackForEntity(IContext context, string entityKey, int taskID, string period, string dataArea);

        /// <summary>
        /// 传入一个集合编码数组,抠出这些编码在逐级确认表中已确认的编码集合
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="taskID"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        IList<string> JudgeCanActAuditWriteBackForEntitys(IContext context, IList<string> entityKeys, int taskID, string period, string dataArea);
        /// <summary>
        /// Returns one list and also fills filterUnits through a ref parameter.
        /// </summary>
        IList<string> FilterLevelOneBudgetUnits(IContext context, IList<string> entityKeys, int taskId, string period, string dataArea, ref IList<string> filterUnits);
        /// <summary>
        /// Returns one list and also fills filterEntitys through a ref parameter.
        /// </summary>
        IList<string> FilterAuthorityEntitys(IContext context, IList<string> entityKeys, int taskId, string period, string dataArea, ref IList<string> filterEntitys);


        /// <summary>
        /// Checks whether the entity is a first-level budget unit for the task, period and data
        /// area.
        /// </summary>
        bool CheckIsYJYSDW(string entityKey, int taskID, string period, string dataArea);

        /// <summary>
        /// 传入一个集合编码数组,抠出这些编码在逐级确认表中为一级预算单位的编码集合
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="taskID"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        IList<string> GetEntitysForYJYSDW(IList<string> entityKeys, int taskID, string period, string dataArea);

        /// <summary>
        /// 得到当前实体对象当前批次的上传状态(已上传,已审核,已确认,已办结,未知)
        /// </summary>
        /// <param name="entityKey">实体对象的主键</param>
        /// <param name="taskID">任务ID</param>
        /// <param name="period">上传批次</param>
        /// <param name="dataArea">上传批次数据库</param>
        /// <returns></returns>
        AuditState GetAuditStateForEntity(string entityKey, int taskID, string period, string dataArea);

        /// <summary>
        /// 传入一个集合编码数组,得到该集合在决算审核逐级确认表中的状态
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="taskID"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        Dictionary<string, AuditState> GetAuditStateForEntitys(List<string> entityKeys, int taskID, string period, string dataArea);

        /// <summary>
        /// 查询当前实体对象当前批次的所有下级对象的退回状态
        /// </summary>
        /// <param name="entityKey">实体对象的主键</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">上传批次</param>
        /// <param name="dataArea">上传批次数据库</param>
        /// <returns>返回下级单位中退回状态的单位集合</returns>
        List<string> QueryWorkProgressForChildEntitys(IContext context, string entityKey, int taskid, string period, string dataArea);

        /// <summary>
        /// Entities under the given one whose work progress is in the requested audit state.
        /// </summary>
        List<string> QueryWorkProgressForEntitysInState(IContext context, string entityKey, int taskid, string period, string dataArea, AuditState objectState);

        /// <summary>
        /// 根据当前账户信息,获取可以进行决算审核的单位编码集合
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="period">上传批次</param>
        /// <param name="dataArea">上传批次数据库</param>
        /// <returns>可以进行决算审核的单位编码集合</returns>
        List<string> GetAuditEntitiesForUser(IContext context, int taskID, string period, string dataArea, EntityType entityType);

        /// <summary>
        /// 查询设置为决算审核委托的隐藏表单集合
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="period">上传批次</param>
        /// <param name="dataArea">上传批次数据库</param>
        IList<int> GetHideFormsForFinalAccounts(IContext context, int taskID, NameValueSet masterKeys, string dataArea);

        /// <summary>
        /// 当前自定义应用是否是财务决算
        /// </summary>
        /// <returns></returns>
        bool IsFinalAccountBusiness();

        /// <summary>
        /// 当前自定义应用是否是巡视整改
        /// </summary>
        /// <returns></returns>
        bool IsInspectionTask(int taskId);
        /// <summary>
        /// Task category check in the same form as IsInspectionTask.
        /// </summary>
        bool IsRescriptumTask(int taskId);

        /// <summary>
        /// 获取决算审核允许回写的模型(目前指数据分析)
        /// 返回的WebWindowDefine对象必须包含此模型的组织机构信息,即.Controls.Add(domain.GetModel(UnitModelMetaId));
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="domain">ModelDomain</param>
        /// <param name="windowTitle">窗体标题</param>
        /// <param name="writeBackInfo">回写信息对象</param>
        /// <returns>获取回写模型的窗体</returns>
        WebWindowDefine GetWriteBackWindow(IContext context, ModelDomain domain, string windowTitle, WriteBackInfo writeBackInfo);

        /// <summary>
        /// 根据实体编码到逐级确认表中查询相关的信息
        /// </summary>
        /// <param name="entityKeys"></param>
        IDataRow GetEntityInfoByKey(int taskId, string period, string entityKeyData);

        /// <summary>
        /// 根据实体编码，在进度表的ReportCode和ReportName字段中查询该报表的相关数据
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="filterUsable">过滤掉ReportCode为空的数据</param>
        /// <returns></returns>
        IDataRow GetAuditInfoByKey(int taskId, string period, string dataArea, string entityKeyData, string tableCodeStr, string fieldCodeStr);

        #region 创建GridCell对象
        /// <summary>
        /// 创建一个Grid的Cell单元对象，并初始化字体、前景色等
        /// </summary>
        /// <param name="gridData">gridData</param>
        /// <param name="col">列</param>
        /// <param name="row">行</param>
        /// <param name="showText">单元格显示的文字</param>
        /// <param name="canWrite">是否可编辑</param>
        /// <param name="horzAlign">单元格文字对齐方式</param>
        /// <param name="backColor">单元格背景色</param>
        /// <returns>新建的Grid的Cell的单元对象</returns>
        GridCell GetCell(GridData gridData, int col, int row, string showText, bool canWrite, int horzAlign, Int32 backColor);
        /// <summary>
        /// 创建一个Grid的Cell单元对象，并初始化字体、前景色等
        /// </summary>
        /// <param name="gridData">gridData</param>
        /// <param name="col">列</param>
        /// <param name="row">行</param>
        /// <param name="showText">单元格显示的文字</param>
        /// <param name="canWrite">是否可编辑</param>
        /// <param name="horzAlign">单元格文字对齐方式</param>
        /// <returns>新建的Grid的Cell的单元对象</returns>
        GridCell GetCell(GridData gridData, int col, int row, string showText, Boolean canWrite, int horzAlign);

        /// <summary>
        /// 创建一个Grid的Cell单元对象，并初始化字体、前景色等
        /// </summary>
        /// <param name="gridData">gridData</param>
        /// <param name="col">列</param>
        /// <param name="row">行</param>
        /// <param name="showText">单元格显示的文字</param>
        /// <param name="canWrite">是否可编辑</param>
        /// <param name="horzAlign">单元格文字对齐方式</param>
        /// <param name="isUnderline">是否下划线</param>
        /// <param name="fontColor">字体颜色</param>
        /// <returns>新建的Grid的Cell的单元对象</returns>
        GridCell GetCell(GridData gridData, int col, int row, string showText, Boolean canWrite, int horzAlign, bool isUnderline, Int32 fontColor);
        #endregion

        /// <summary>
        /// Formula parameters for final accounts that differ from the defaults, grouped under a
        /// string key.
        /// </summary>
        Dictionary<string, List<string>> GetNonDefaultFormulaParamsForFinalAccounts();

        /// <summary>
        /// 得到当前账户可进入的基层单位的集合,目前仅适用于基层填报业务模式,若子实体部存在于基层单位逐级确认表,则忽略.
        /// 该方法暂不直接支持权限基础数据模式
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="entityKey">当前实体键值</param>
        /// <param name="taskID">任务ID</param>
        /// <param name="period">时间</param>
        /// <param name="dataArea">子实体集合</param>
        /// <returns>子实体编码集合</returns>
        List<string> GetJCDW(IContext context, string entityKey, int taskID, string period, string dataArea);

        /// <summary>
        /// 得到当前实体集中所有实体的指定天所有子单位编码集合
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="entityKey">当前实体键值</param>
        /// <param name="taskID">任务ID</param>
        /// <param name="period">时间</param>
        /// <param name="dataArea">子实体集合</param>
        /// <returns>当前实体集中所有实体的指定天所有子单位编码集合</returns>
        List<string> GetAllChildEntity(IContext context, List<string> entityKeys, int taskID, string period);

        /// <summary>
        /// Counterpart of GetAllChildEntity, presumably limited to direct children; the signature
        /// alone does not settle this.
        /// </summary>
        List<string> GetChildEntity(IContext context, List<string> entityKeys, int taskID, string period);
    }
}
