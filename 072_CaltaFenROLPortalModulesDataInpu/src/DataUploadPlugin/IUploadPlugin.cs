using System.Collections.Generic;
using CaltaFen.ROL.UI.DataInput.Plugin;
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.UI.DataInput.MSG;
using System.Collections;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    /// <summary>
    /// Rules for uploading, rejecting and sending back data between a task, its parent and child
    /// tasks, and parent and child entities.
    /// </summary>
    public interface IUploadPlugin
    {
        #region 属性

        /// <summary>
        /// 父级任务
        /// </summary>
        int ParentTask { get; }

        /// <summary>
        /// No doc given; used alongside ParentTask to describe task linkage.
        /// </summary>
        int SubParentTask { get; }

        /// <summary>
        /// 是否过滤数据
        /// </summary>
        bool CanUploadControl { get; }

        /// <summary>
        /// 是否需要拒绝上级实体
        /// </summary>
        bool RejectWithParent { get; }

        /// <summary>
        /// 上级实体类型
        /// 0 否
        /// 1 单位分组
        /// 2 防逆流
        /// 3 业务类型分组
        /// </summary>
        int TaskUploadType { get; }

        /// <summary>
        /// 是否允许父级上传(非表方式不允许父级上传)
        /// </summary>
        bool ParentCanUploadChild { get; }

        /// <summary>
        /// 手机端错误信息
        /// </summary>
        IList<string> MobileMsg { get; set; }

        #endregion

        #region 验证是否可以上传下级

        /// <summary>
        /// 是否满足上传下级条件
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="parentEntityCode"></param>
        /// <returns></returns>
        bool ChildEntityIsUpload(int taskId, string period, string areaCode, string parentEntityCode);

        /// <summary>
        /// 获取所有已经上传的任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <returns></returns>
        IList<TaskDefine> GetAllUploadedTasks(int taskId, string period, string areaCode, string entityCode, out bool isChildUploaded);

        /// <summary>
        /// 实体是否直属级
        /// </summary>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="parentEntityCode"></param>
        /// <returns></returns>
        bool UploadEntityParentTask(string period, string areaCode, string parentEntityCode);

        /// <summary>
        /// The three send-back methods differ in scope: a child entity, a child task under a parent
        /// entity up to topTask, or both; forms limits which forms are returned.
        /// </summary>
        bool SendBackChildEntity(int taskId, string period, string areaCode, string childEntityKey, string comment, int[] forms);

        /// <summary>
        /// topTask bounds how far up the task chain the send-back reaches.
        /// </summary>
        bool SendBackChildTask(int taskId, string period, string areaCode, string childEntityKey, string parentEntityKey, int topTask, string comment, int[] forms);

        /// <summary>
        /// The parameter name chileEntityKey is kept as declared.
        /// </summary>
        bool SendBackChildEntityTask(int taskId, string period, string areaCode, string chileEntityKey, string comment, int[] forms);

        #endregion

        /// <summary>
        /// 判断是否下级实体
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <returns>1 是下级 2 当前实体  0 父级实体</returns>
        int IsChildEntity(int taskId, string period, string areaCode, string entityKey, int[] forms);

        /// <summary>
        /// 包括 date,zb,entity,town,rq,zbType字段
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="isEntity"></param>
        /// <returns></returns>
        string EntityKeyFiledName(int taskId, bool isEntity);

        /// <summary>
        /// 可撤销需要验证实体所在任务状态
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        bool CanShowReject(int taskId, string period, string areaCode, string entityKey, int[] forms, out int rightType);
        
        /// <summary>
        /// 验证上级汇总
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityTitle"></param>
        bool AutoCalculateCheckParent(int taskId, string period, string areaCode, INameValueProvider entityKey, string entityTitle, int defaultScheme);

        /// <summary>
        /// 验证父级实体是否有上传
        /// </summary>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        /// <returns></returns>
        bool CheckParentUploaded(int taskId, string period, string areaCode, string entityKey, int[] forms = null);

        /// <summary>
        /// 获取任务状态
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="taskRunOption">任务逆流配置</param>
        /// <returns></returns>
        IDictionary<string[], IList<TaskUploadStatus>> GetTaskStatus(int taskId, string period, string areaCode, string entityKey, ref bool taskRunOption);

        /// <summary>
        /// 获取任务关系
        /// </summary>
        /// <returns></returns>
        IList<TaskDefine> GetAllTaskDefines();

        /// <summary>
        /// 获取当前实体父级某时期状态
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        string GetParentTaskStatus(int taskId, string period, string areaCode, string entityKey);

        /// <summary>
        /// 获取父级实体
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="isParent"></param>
        /// <returns></returns>
        IDataRow GetEntityRow(int taskId, string period, string areaCode, string entityKey, bool isParent);

        /// <summary>
        /// 获取非流程任务
        /// </summary>
        /// <returns></returns>
        IDictionary<string, string> GetNonInFlowTasks();

        /// <summary>
        /// 获取自动汇总方案列表
        /// </summary>
        /// <returns></returns>
        IDictionary<int, List<int>> GetRunFormulaSchemes(int taskId, string period, string areaCode, string entityCode);

        /// <summary>
        /// 验证下级任务是否有上传
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityCode"></param>
        /// <param name="forms"></param>
        /// <returns></returns>
        bool IsSubTaskHaveUploaded(int taskId, string period, string areaCode, string entityCode, int[] forms);

        /// <summary>
        /// 获取所有已经上传的下级任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        IList<TaskDefine> GetAllUploadedTasks(int taskId, string period, string areaCode, string entityCode);

        /// <summary>
        /// 获取当前任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        TaskDefine GetTaskDefine(int taskId);

        /// <summary>
        /// 验证上传前条件
        /// 检查公式
        /// 报表状态
        /// 文件锁定
        /// 汇总状态
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        /// <param name="errorMsg"></param>
        /// <param name="isCheckForm">是否检查报表状态</param>
        /// <returns></returns>
        bool CheckBeforeUpload(int taskId, string period, string areaCode, string entityKey, List<int> forms, out string errorMsg, bool isCheckForm);

        #region 手机端代码
        /// <summary>
        /// Returns the message text for mobile clients; errors collected for them live in
        /// MobileMsg.
        /// </summary>
        string MobileSendInfo();

        #endregion

        /// <summary>
        /// 更改上传状态
        /// </summary>
        /// <param name="currentTask">当前任务</param>
        /// <param name="taskUploadStates">任务级别</param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey">上传实体</param>
        /// <param name="currentEntityKey">当前实体</param>
        /// <param name="id">当前行FormId</param>
        /// <param name="isTask">true:任务级别，false:实体级别</param>
        /// <param name="state">上传状态</param>
        /// <param name="comment">审核批注</param>
        /// <param name="records">更改的记录</param>
        void UpdateTaskStatus(int currentTask, IDictionary<string[], IList<TaskUploadStatus>> taskUploadStates, string period, string areaCode, string entityKey, string currentEntityKey, int id, bool isTask,
            RolDataState state, string comment, out int[] records);

        /// <summary>
        /// 验证其他条件
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        bool CheckOtherCondition(int taskId, string period, string areaCode, string entityKey, List<int> forms, out string errorMsg);

        /// <summary>
        /// 获取工具栏状态
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        /// <param name="rightType">右键状态</param>
        /// <returns></returns>
        List<bool> GetButtonState(int taskId, string period, string areaCode, string entityKey, int[] forms, bool isSubmitByForm, out int rightType);

        /// <summary>
        /// 删除实体上传填报日志
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        void RemoveEntityGatherLog(int taskId, string period, string areaCode, string entityKey, int[] forms);
    }
}
