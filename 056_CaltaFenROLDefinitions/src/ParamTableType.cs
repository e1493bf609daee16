namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 元数据表类
	/// </summary>
    public enum ParamTableType {
        /// <summary>
        /// 数据资源
        /// </summary>
        pt_DataAreaDefine,
        /// <summary>
        /// 数据资源组
        /// </summary>
        pt_DataAreaDefineGroup,
        /// <summary>
        /// 数据源组关系
        /// </summary>
        pt_DataAreaGroupLink,
        /// <summary>
        /// 实体试图
        /// </summary>
        pt_EntityView,
        /// <summary>
        /// 字段定义
        /// </summary>
        pt_FieldDefine,
        /// <summary>
        /// 字段组定义
        /// </summary>
        pt_FieldGroup,
        /// <summary>
        /// 表组与字段对应
        /// </summary>
        pt_FieldGroupLink,
        /// <summary>
        /// 表权限
        /// </summary>
        pt_TableAuthDefine,
        /// <summary>
        /// 表定义
        /// </summary>
        pt_TableDefine,
        /// <summary>
        /// 公式
        /// </summary>
        pt_FormularDefine,
        /// <summary>
        /// 公式变量
        /// </summary>
        pt_FormularVar,
        /// <summary>
        /// 公式方案
        /// </summary>
        pt_FormularScheme,
        /// <summary>
        /// 数据连接
        /// </summary>
        pt_DataLink,
        /// <summary>
        /// 数据区域
        /// </summary>
        pt_DataRegion,
        /// <summary>
        /// 表单
        /// </summary>
        pt_FormDefine,
        /// <summary>
        /// 报表组
        /// </summary>
        pt_FormGroup,
        /// <summary>
        /// 报表和报表组对应关系
        /// </summary>
        pt_FormGroupLink,
        /// <summary>
        /// 任务方案
        /// </summary>
        pt_TaskDefine,
        /// <summary>
        /// 打印模板
        /// </summary>
        pt_PrintTemplet,
        /// <summary>
        /// 打印模板组
        /// </summary>
        pt_PrintTempletGroup,
        /// <summary>
        /// 采集模板
        /// </summary>
        pt_GatherTemplet,
        /// <summary>
        /// 系统日志
        /// </summary>
        pt_SystemLogManage,
        /// <summary>
        /// 已删除日志信息
        /// </summary>
        pt_DeletedDataLog,
        /// <summary>
        /// 任务依赖
        /// </summary>
        pt_TaskDependence,
        /// <summary>
        /// 任务关系表
        /// </summary>
        pt_TaskLink,
        /// <summary>
        /// 邮件服务器信息
        /// </summary>
        pt_MailServers,
        /// <summary>
        /// 用户找回码信息表
        /// </summary>
        pt_Retrievepws,
        /// <summary>
        /// 任务组
        /// </summary>
        pt_TaskGroup,
        /// <summary>
        /// 启用方案记录
        /// </summary>
        pt_PlanTask,
        /// <summary>
        /// 任务类型支持 上报 审核 尽调查
        /// </summary>
        pt_TaskType,
        /// <summary>
        /// 任务节点状态 保存 审批 等
        /// </summary>
        pt_TaskState,
        /// <summary>
        /// 单点登录列表
        /// </summary>
        pt_SinglePointLogin,
        /// <summary>
        /// 令牌
        /// </summary>
        pt_Token,
        /// <summary>
        /// 申请状态
        /// </summary>
        pt_ApplyState,
        /// <summary>
        /// 科目体系
        /// </summary>
        pt_SubjectInfo,
        /// <summary>
        /// 检查体系
        /// </summary>
        pt_CheckLog,
        /// <summary>
        /// Data version records.
        /// </summary>
        pt_DataVersion,
        /// <summary>
        /// 定长表
        /// </summary>
        pt_FixedTableIncrement,
        /// <summary>
        /// 不定长表
        /// </summary>
        pt_FloatTableIncrement,
        /// <summary>
        /// 拆分方案
        /// </summary>
        pt_SplitScheme,
        /// <summary>
        /// Task period duration definitions.
        /// </summary>
        pt_TaskPeriodDuration,
        /// <summary>
        /// Task extension definitions.
        /// </summary>
        pt_TaskExpandDefine,
        /// <summary>
        /// Formula script definitions.
        /// </summary>
        pt_FormulaScriptDefine,
        /// <summary>
        /// 定义单位
        /// </summary>
        pt_DW,
        /// <summary>
        /// 按钮定义
        /// </summary>
        pt_ButtonConfig,
        /// <summary>
        /// 勾稽方案
        /// </summary>
        pt_EntityCheckUpScheme,
        /// <summary>
        /// 勾稽共享单位架构
        /// </summary>
        pt_EntityCheckUpPublic,
        /// <summary>
        /// 勾稽结果
        /// </summary>
        pt_EntityCheckUpRecord,
        /// <summary>
        /// 登陆框模板
        /// </summary>
        pt_LoginTemplate,
        /// <summary>
        /// Business configuration.
        /// </summary>
        pt_BusinessConfig,
        /// <summary>
        /// Web service call log.
        /// </summary>
        pt_WebserviceLog,
    }

    /// <summary>
    /// Selects the parameter set. Runtime and design time are the main ones, and the two temporary
    /// slots are separate sets of their own.
    /// </summary>
    public enum ParamType {
        pt_Runtime,
        pt_DesignTime,
        pt_TempTime1,
        pt_TempTime2
    }

    /// <summary>
    /// Bit flags, 1, 2, 4 and 8, so they can be combined. For example, publishing plus modifying
    /// gives 2 | 8 = 10.
    /// </summary>
    public enum ParameterOperateType {
        ParameterNoOperate = 1,
        ParameterPublishing = 1 << 1,
        ParameterImporting = 1 << 2,
        ParameterModifing = 1 << 3
    }
}
