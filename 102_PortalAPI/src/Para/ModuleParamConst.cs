/*
 * Holds shared string constants for module parameters: the key and title of the "not set" option,
 * and the names of the task group, task, period, data area and form parameters.
 */
namespace Portal.API.Para {
    /// <summary>
    /// 模块参数常量值
    /// </summary>
    public class ModuleParamConst {
        /// <summary>
        /// 默认项的值
        /// </summary>
        public const string DefaultKey = "default";

        /// <summary>
        /// 默认项的标题
        /// </summary>
        public const string DefaultOptionTitle = "不设置";

        public const string UngroupedTask = "UngroupedTask";

        public const string ParamName_TaskGrp = "TaskGroup";
        public const string ParamName_TaskId = "TaskId";
        public const string ParamName_Period = "Period";
        public const string ParamName_DataArea = "DataArea";
        public const string ParamName_Form = "Form";
    }
}
