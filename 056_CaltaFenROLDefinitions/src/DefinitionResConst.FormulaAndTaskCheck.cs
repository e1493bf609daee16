namespace CaltaFen.ROL.Definitions
{
    public partial class DefinitionResConst
    {
        /// <summary>
        /// 公式检查错误
        /// </summary>
        public static string ER_FormulaCheck = "公式检查错误";

        /// <summary>
        /// 公式方案检查错误
        /// </summary>
        public static string ER_FormulaSchemeCheck = "公式方案检查错误";

        /// <summary>
        /// 任务检查错误
        /// </summary>
        public static string ER_TaskCheck = "任务检查错误";
        
        /// <summary>
        /// 公式编号
        /// </summary>
        public static string formulaCode = "公式编号";

        /// <summary>
        /// 表达式
        /// </summary>
        public static string formulaExpression = "表达式";

        /// <summary>
        /// 公式描述
        /// </summary>
        public static string formulaDescription = "公式描述";

        /// <summary>
        /// 公式标题
        /// </summary>
        public static string formulaTitle = "公式标题";

        /// <summary>
        /// 公式ID
        /// </summary>
        public static string formulaID = "公式ID";

        /// <summary>
        /// 公式方案描述
        /// </summary>
        public static string formulaSchemeDescription = "公式方案描述";

        /// <summary>
        /// 公式方案标题
        /// </summary>
        public static string formulaSchemeTitle = "公式方案标题";

        /// <summary>
        /// 公式方案ID
        /// </summary>
        public static string formulaSchemeID = "公式方案ID";

        /// <summary>
        /// 任务描述
        /// </summary>
        public static string taskDescription = "任务描述";

        /// <summary>
        /// 任务标题
        /// </summary>
        public static string taskTitle = "任务标题";

        /// <summary>
        /// 任务填报指南
        /// </summary>
        public static string taskWorkingGuide = "任务填报指南";

        /// <summary>
        /// 任务ID
        /// </summary>
        public static string taskID = "任务ID";
    }
}
