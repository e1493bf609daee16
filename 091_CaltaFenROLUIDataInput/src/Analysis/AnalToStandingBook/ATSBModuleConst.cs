namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook
{
    /// <summary>
    /// Names and titles for the AnalToStandingBook module. Changing a ParamName_ value changes the
    /// key used for saved parameters.
    /// </summary>
    public static class ATSBModuleConst
    {
        /// <summary>
        /// Module完整名称
        /// </summary>
        public const string ModuleName = "AnalToStandingBook";
 
        /// <summary>
        /// 显示给用户的Module名称（用于提示消息等）
        /// </summary>
        public const string ModuleTitle = "台账数据提取";

        /// <summary>
        /// 参数名-提取数据来源任务
        /// </summary>
        public const string ParamName_TaskId = "SourceTaskId";

        /// <summary>
        /// 参数名-单位查询条件
        /// </summary>
        public const string ParamName_EntityQueryCondition = "EntityQueryCondition";


        /// <summary>
        /// 参数标题-提取数据来源任务
        /// </summary>
        public const string ParamTitle_TaskId = "数据来源任务";

        /// <summary>
        /// 参数标题-单位查询条件
        /// </summary>
        public const string ParamTitle_EntityQueryCondition = "单位查询条件";

        /// <summary>
        /// 发布关键字-EntityQueryCondition
        /// </summary>
        public const string ATSBEntityQueryConditionVariableName = "SYS_S1";
    }
}
