/*
 * Exposes the check options as properties. Each getter reads its value through SystemOptionManager
 * by a code and a group, and the SystemOption attribute on the property declares that same code,
 * its title, its default value and its place in the group. Two properties, ShowCheckCount and
 * IsShowPassUnpassButton, are per task: they pass the task id held by an instance, so the caller
 * must build a CheckSysOption for that task. The rest are static and read the group-wide value.
 * This class keeps no copy of any value, so each get asks the manager again.
 */
namespace CaltaFen.ROL.SystemOption
{
    /// <summary>
    /// System options of checking (审核): the colours and titles of error, warning and prompt
    /// results, the colours of entities, forms and extracted (EFDC) cells, and how results are
    /// shown and checks are split into parallel groups.
    /// </summary>
    public class CheckSysOption
    {
        /// <summary>
        /// Every option of this class is stored under this group. It appears in each attribute and
        /// in each getter, so changing it moves all of these options to another group key at once.
        /// </summary>
        private const string GroupName = "审核运算汇总";

        /// <summary>
        /// The task id is kept as text because the per-task lookups take it in that form; task 12
        /// gives "12".
        /// </summary>
        private readonly string _taskId;

        /// <summary>The options as the task taskId uses them.</summary>
        public CheckSysOption(int taskId)
        {
            _taskId = taskId.ToString();
        }

        /// <summary>How many of the latest check records of the task are shown.</summary>
        [SystemOption("ShowCheckCount", "查看的审核记录条数", GroupName, 10, 115, MinValue = 1)]
        public int ShowCheckCount
        {
            // The code string here must match the code in the attribute above. The attribute
            // declares a default of 10 and a least value of 1.
            get { return SystemOptionManager.GetSystemOptionValue<int>("ShowCheckCount", GroupName, _taskId); }
        }

        /// <summary>Whether the check results of the task show the pass and unpass buttons.</summary>
        [SystemOption("IsShowPassUnpassButton", "审核结果显示通过不通过按钮", GroupName, false, 116)]
        public bool IsShowPassUnpassButton
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("IsShowPassUnpassButton", GroupName, _taskId); }
        }

        /// <summary>
        /// The option's key is the code CheckErrorColor, not the property name, and the same holds
        /// for the other colour and title options. The default is an HTML colour, which
        /// SystemOptionConst.TColorToInt can turn into the grid's integer colour.
        /// </summary>
        [SystemOption("CheckErrorColor", "审核错误颜色", GroupName, "#FF0000", 100)]
        public static string ErrorColor
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CheckErrorColor", GroupName); }
        }

        [SystemOption("CheckWarningColor", "审核警告颜色", GroupName, "#FF9900", 101)]
        public static string WarningColor
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CheckWarningColor", GroupName); }
        }

        [SystemOption("CheckPromptColor", "审核提示颜色", GroupName, "#0000FF", 102)]
        public static string PromptColor
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CheckPromptColor", GroupName); }
        }

        [SystemOption("CheckEntityColor", "审核单位颜色", GroupName, "#000000", 103)]
        public static string EntityColor
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CheckEntityColor", GroupName); }
        }

        [SystemOption("CheckFormColor", "审核表单颜色", GroupName, "#000000", 104)]
        public static string FormColor
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CheckFormColor", GroupName); }
        }

        /// <summary>
        /// The default is the same light green as SystemOptionConst.ColorDataIncrementInsert.
        /// </summary>
        [SystemOption("EfdcColor", "EFDC取数单元格颜色", GroupName, "#CCFFCC", 105)]
        public static string EfdcColor
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("EfdcColor", GroupName); }
        }

        /// <summary>
        /// The three title options default to 错误, 警告 and 提示. Their order numbers, 106 to 108, come
        /// after the six colour options, which take 100 to 105.
        /// </summary>
        [SystemOption("CheckErrorTitle", "审核错误名称", GroupName, "错误", 106)]
        public static string ErrorTitle
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CheckErrorTitle", GroupName); }
        }

        [SystemOption("CheckWarningTitle", "审核警告名称", GroupName, "警告", 107)]
        public static string WarningTitle
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CheckWarningTitle", GroupName); }
        }

        [SystemOption("CheckPromptTitle", "审核提示名称", GroupName, "提示", 108)]
        public static string PromptTitle
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CheckPromptTitle", GroupName); }
        }

        [SystemOption("IsShowFml", "审核结果显示公式", GroupName, true, 109)]
        public static bool IsShowFml
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("IsShowFml", GroupName); }
        }

        [SystemOption("IsShowAllUserErrorExplain", "显示所有用户的错误说明", GroupName, false, 110)]
        public static bool IsShowAllUserErrorExplain
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("IsShowAllUserErrorExplain", GroupName); }
        }

        [SystemOption("IsShowCheckQueryUI", "审核结果显示查询界面", GroupName, false, 111)]
        public static bool IsShowCheckQueryUI
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("IsShowCheckQueryUI", GroupName); }
        }

        [SystemOption("ErrorPageCount", "审核错误每页条数", GroupName, 25, 112)]
        public static int ErrorPageCount
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("ErrorPageCount", GroupName); }
        }

        /// <summary>The number of groups a batch check splits its entities into.</summary>
        [SystemOption("AysncCount", "批量审核并行分组数", GroupName, 4, 113, MinValue = 1, MaxValue = 100)]
        public static int AysncCount
        {
            // The attribute declares the range 1 to 100 and a default of 4.
            get { return SystemOptionManager.GetSystemOptionValue<int>("AysncCount", GroupName); }
        }

        /// <summary>Below this number of entities a batch check runs as one group.</summary>
        [SystemOption("AysncEntityMinCount", "批量审核并行最少单位数", GroupName, 100, 114)]
        public static int AysncEntityMinCount
        {
            // This option is meant to be read together with AysncCount. With both defaults, a
            // batch needs at least 100 entities before it is split into 4 groups.
            get { return SystemOptionManager.GetSystemOptionValue<int>("AysncEntityMinCount", GroupName); }
        }
    }
}
