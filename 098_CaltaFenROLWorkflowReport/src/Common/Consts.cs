/*
 * Holds the shared string keys for process parameters and node extended-data settings, the numeric
 * action codes, and identifiers for the data-input module. WorkItemDecoder passes the ParamName_
 * keys to the process instance's getParam and the NodeExtendData_ keys to the active node's
 * getExtendedData, so a key here must match what the workflow definitions and started processes
 * store. WorkItemDecoder's constructor and WorkflowController also build parameter dictionaries
 * with literal "taskId", "period", "dataAreaCode", "unit", "formId" and "unitTitle" strings, so
 * renaming a parameter constant means changing those literals too.
 */
namespace CaltaFen.ROL.Workflow.Report.Common
{
    /// <summary>
    /// Every member is a C# const, so its value is compiled into each calling assembly, and those
    /// assemblies must be rebuilt after a value changes.
    /// </summary>
    public class Consts
    {
        /// <summary>
        /// 引擎名称
        /// </summary>
        public const string EngineName = "datainput";

        /// <summary>
        /// 任务ID参数名
        /// </summary>
        public const string ParamName_TaskId = "taskId";

        /// <summary>
        /// 时期参数名
        /// </summary>
        public const string ParamName_Period = "period";

        /// <summary>
        /// 数据区域代码参数名
        /// </summary>
        public const string ParamName_DataAreaCode = "dataAreaCode";

        /// <summary>
        /// 表ID参数名
        /// </summary>
        public const string ParamName_FormId = "formId";

        /// <summary>
        /// 单位参数名
        /// </summary>
        public const string ParamName_Unit = "unit";

        /// <summary>
        /// 单位标题参数名
        /// </summary>
        public const string ParamName_UnitTitle = "unitTitle";

        /// <summary>
        /// 前进标记参数名
        /// </summary>
        public const string ParamName_ForwardMarks = "forwardMarks";

        /// <summary>
        /// 动作_提交
        /// </summary>
        public const int Action_Submit = 101;

        /// <summary>
        /// 动作_上传
        /// </summary>
        public const int Action_Upload = 102;

        /// <summary>
        /// 动作_退回
        /// </summary>
        public const int Action_Reject = 103;

        /// <summary>
        /// 动作_回退
        /// </summary>
        public const int Action_Back = 104;

        /// <summary>
        /// 动作_确认
        /// </summary>
        public const int Action_Confirm = 105;

        /// <summary>
        /// 节点扩展属性名称_是否允许编辑
        /// </summary>
        public const string NodeExtendData_CanEdit = "canEdit";

        /// <summary>
        /// 节点扩展属性名称_等待所有表单到达
        /// </summary>
        public const string NodeExtendData_WaitToAllFormsArrived = "waitToAllFormsArrived";

        /// <summary>
        /// 节点扩展属性名称_检查选项
        /// </summary>
        public const string NodeExtendData_CheckOption = "checkOption";

        /// <summary>
        /// Read through WorkItemDecoder.getValueToBool, so "true", "false" (any case) or an integer
        /// greater than zero turn it on, and anything else leaves it off.
        /// </summary>
        public const string NodeExtendData_IsMustCheckSucceeded = "isMustCheckSucceeded";

        /// <summary>
        /// Read the same way as the key above: "true" or a positive integer turns it on, and
        /// missing or other text reads as false.
        /// </summary>
        public const string NodeExtendData_IsMustWarnCheckSucceeded = "isMustWarnCheckSucceeded";

        public const string NodeExtendData_ToDoItemTemplate = "wf_ToDoItemTemplate";

        /// <summary>
        /// Read as a boolean by WorkItemDecoder.IsSendShortMessage, with the same
        /// "true"/"false"/positive-integer rule.
        /// </summary>
        public const string NodeExtendData_IsSendShortMessage = "wf_IsSendShortMessage";

        public const string NodeExtendData_NodeType = "wf_NodeTypeDifine";

        /// <summary>
        /// WorkItemDecoder.ConditionFormula returns the node value for this key as raw text,
        /// without parsing it.
        /// </summary>
        public const string NodeExtendData_ConditionFormula = "wf_ConditionFormula";

        /// <summary>
        /// WorkItemDecoder.ShortMessageTemplate returns the node value for this key as raw text,
        /// without parsing it.
        /// </summary>
        public const string NodeExtendData_ShortMessageTemplate = "wf_ShortMessageTemplate";
        /// <summary>
        /// Read as a boolean by WorkItemDecoder.IsMustInputWholeComment.
        /// </summary>
        public const string NodeExtendData_IsMustInputWholeComment = "wf_IsMustInputWholeComment";

        /// <summary>
        /// Read as a boolean by WorkItemDecoder.IsMustGather.
        /// </summary>
        public const string NodeExtendData_IsMustGather = "wf_IsMustGather";
        /// <summary>
        /// Read as a boolean by WorkItemDecoder.IsParentMustGather.
        /// </summary>
        public const string NodeExtendData_IsParentMustGather = "wf_IsParentMustGather";
        /// <summary>
        /// Unlike its neighbours, WorkItemDecoder reads this key as a plain string (SureUnitsType),
        /// not as a boolean.
        /// </summary>
        public const string NodeExtendData_SureUnitsType = "wf_SureUnitsType";
        public const string NodeExtendData_AuotNodeBindHanderName = "wf_AutoNodeBindHanderName";

        /// <summary>
        /// 表单管理组的Id
        /// </summary>
        public const int DataInput_WorkFormGroupId = -1000;

        /// <summary>
        /// 待办事项分组标题
        /// </summary>
        public const string DataInput_WorkFormGroupTitle = "待办事项";

        /// <summary>
        /// 表单填报模块的SourceCode
        /// </summary>
        public const string DataInput_ToDo_SourceCode = "DataInput";

        /// <summary>
        /// 流程模块标记
        /// </summary>
        public const string DataInput_ModuleType = "DataInput";

        public const string TaskImpInstanceTypeRegisterID = "10002";
        
    }
}
