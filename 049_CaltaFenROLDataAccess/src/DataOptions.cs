/*
 * Exposes the application's settings as typed properties, most declared with a SystemOption
 * attribute and read on every access through SystemOptionManager.GetSystemOptionValue by key and
 * group name. Static properties read one global value. Instance properties pass the task id held
 * by the object, so their value can differ per task, and a DataOptions must be built with a task
 * id before they are read. Two flags skip the option store and read appSettings directly. A static
 * table, built once when the type is initialized, turns the per-task upload-with-explanation code
 * into the set of check kinds that CanUploadIfExplained accepts.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;
using System.Configuration;

namespace CaltaFen.ROL.DataAccess
{
    public class DataOptions
    {
        /// <summary>
        /// Kept as a constant so the same group string can be used both in attribute arguments,
        /// which must be compile-time constants, and in the matching getters further down.
        /// </summary>
        private const string AuditComputeGroupName = "审核运算汇总";
        /// <summary>
        /// Task id in text form, passed as the third argument of the per-task lookups; it is set
        /// once in the constructor and never reassigned.
        /// </summary>
        private readonly string _taskId;
        public DataOptions(int taskId)
        {
            // Converted once here so each per-task getter can pass the text directly; for example,
            // task 12 becomes "12".
            _taskId = taskId.ToString();
        }

        /// <summary>
        /// True only when the appSettings entry, after trimming and lowercasing, is exactly "true".
        /// A missing key, an empty value or any other text gives false, so " TRUE " turns it on but
        /// "1" or "yes" does not.
        /// </summary>
        public static bool EnableFieldAuthority
        {
            get
            {
                // Read straight from appSettings on every access, with no caching in this class
                // and no SystemOption declaration.
                string v = System.Configuration.ConfigurationManager.AppSettings["EnableFieldAuthority"];
                if (v != null)
                {
                    // Normalizing before the comparison makes the check case-insensitive and
                    // ignores surrounding spaces; the null guard lets a missing key reach the
                    // comparison and yield false.
                    v = v.Trim().ToLower();
                }
                return "true".Equals(v);
            }
        }

        /// <summary>
        /// Parsed exactly like EnableFieldAuthority: only a trimmed, case-insensitive "true" in
        /// appSettings enables it.
        /// </summary>
        public static bool OneByOneRunOnBatchFormula
        {
            get
            {
                string v = System.Configuration.ConfigurationManager.AppSettings["OneByOneRunOnBatchFormula"];
                if (v != null)
                {
                    v = v.Trim().ToLower();
                }
                return "true".Equals(v);
            }
        }

        #region 数据录入

        /// <summary>
        /// The attribute's first and third arguments are the key and group that the getter passes
        /// to SystemOptionManager. They are repeated as literals, so renaming an option means
        /// editing both places. MinValue and MaxValue give this setting the range 0 to 200.
        /// </summary>
        [SystemOption("RowsInPage", "浮动行分页设置", "数据录入", 20, 0, MinValue = 0, MaxValue = 200)]
        public static int RowsInPage
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("RowsInPage", "数据录入"); }
        }

        public static int GetRowsInPage(int userId)
        {
            return SystemOptionManager.GetSystemOptionValue<int>("RowsInPage", "数据录入");
        }

        /// <summary>
        /// Global option: no task id is passed, so every task reads the same stored value, fetched
        /// again on each access.
        /// </summary>
        [SystemOption("MaxRowsInPage", "浮动行分页最大值", "数据录入", 200, 20, true)]
        public static int MaxRowsInPage
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("MaxRowsInPage", "数据录入"); }
        }

        public static int GetMaxRowsInPage(int userId)
        {
            return SystemOptionManager.GetSystemOptionValue<int>("MaxRowsInPage", "数据录入");
        }

        [SystemOption("UseGroupingForNumber", "显示千分位分隔符", "数据录入", true, 1, true)]
        public static bool UseGroupingForNumber
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("UseGroupingForNumber", "数据录入"); }
        }

        [SystemOption("UseXsltFormStyle", "启用大数据量复制粘贴", "数据录入", false, 1, true)]
        public static bool UseXsltFormStyle
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("UseXsltFormStyle", "数据录入"); }
        }

        public static bool GetUseGroupingForNumber(int userId)
        {
            return SystemOptionManager.GetSystemOptionValue<bool>("UseGroupingForNumber", "数据录入");
        }

        /// <summary>
        /// Per-task option: the getter passes _taskId, so the value comes from the task this
        /// instance was built for. Its label gives a comma-separated list of form identifiers as
        /// the expected format, and the value is returned as one raw string.
        /// </summary>
        [SystemOption("ShieldXsltFormStyle", "禁用大数据量复制粘贴的表单标识 (如:FMDM,F10)", "数据录入", "", 1, true, true, false)]
        public String ShieldXsltFormStyle
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("ShieldXsltFormStyle", "数据录入", _taskId); }
        }

        [SystemOption("ShowZeroAsNull", "数值零显示为空", "数据录入", false, 2, true)]
        public static bool ShowZeroAsNull
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("ShowZeroAsNull", "数据录入"); }
        }

        public static bool GetShowZeroAsNull(int userId)
        {
            return SystemOptionManager.GetSystemOptionValue<bool>("ShowZeroAsNull", "数据录入");
        }

        [SystemOption("NullNumberAsZero", "空值数据显示为零", "数据录入", false, 3, true)]
        public static bool NullNumberAsZero
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("NullNumberAsZero", "数据录入"); }
        }

        public static bool GetNullNumberAsZero(int userId)
        {
            return SystemOptionManager.GetSystemOptionValue<bool>("NullNumberAsZero", "数据录入");
        }

        /// <summary>
        /// Declared with a null default rather than an empty string, so callers should handle a
        /// null result.
        /// </summary>
        [SystemOption("NullNumberShowString", "空值数据显示为", "数据录入", null, 4, true)]
        public static string NullNumberShowString
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("NullNumberShowString", "数据录入"); }
        }

        public static string GetNullNumberShowString(int userId)
        {
            return SystemOptionManager.GetSystemOptionValue<string>("NullNumberShowString", "数据录入");
        }

        public static string GetNotAuthorizedShowString(int userId)
        {
            return SystemOptionManager.GetSystemOptionValue<string>("NotAuthorizedShowString", "数据录入");
        }

        [SystemOption("MaxShowFractionDigits", "数值表达式显示最长小数位", "数据录入", 4, 8)]
        public static int MaxShowFractionDigits
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("MaxShowFractionDigits", "数据录入"); }
        }

        /// <summary>
        /// The label names a range of 10 to 1000, but the getter returns the stored value as it is.
        /// </summary>
        [SystemOption("MaxKeepCheckResultsInMem", "录入中审核最大显示错误数目【10,1000】", "数据录入", 100, 10)]
        public static int MaxKeepCheckResultsInMem
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("MaxKeepCheckResultsInMem", "数据录入"); }
        }
        #endregion

        #region 接口

        [SystemOption("BeforeRunFormulasName", "财务数据提取前运算公式方案名称", "接口", null, 14, true)]
        public static string BeforeRunFormulasName
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("BeforeRunFormulasName", "接口"); }
        }

        /// <summary>
        /// Per-task, like ShieldXsltFormStyle; the extra boolean arguments in the attribute match
        /// the pattern used by the other per-task options.
        /// </summary>
        [SystemOption("RunFormulasName", "财务数据提取后运算公式方案名称", "接口", null, 15, true, true, false)]
        public String RunFormulasName
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("RunFormulasName", "接口", _taskId); }
        }

        /// <summary>
        /// Each ListItems entry pairs a stored value with its display label, separated by "|". The
        /// default "SelectedForms" is the value part of the first entry, so code comparing against
        /// this option must use the value text.
        /// </summary>
        [SystemOption("CalcFormsRange", "EFDC取数前后运算表单范围", "接口", "SelectedForms", 2, true, true, true,
            ListItems = new string[] {
                    "SelectedForms|已选表单",
                    "AllForms|所有表单"
        })]
        public String CalcFormsRange
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CalcFormsRange", "接口", _taskId); }
        }

        /// <summary>
        /// Per-task boolean read with _taskId, so two instances for different tasks can return
        /// different results.
        /// </summary>
        [SystemOption("ExtractFormbyForm", "EFDC逐表取数", "接口", false, 16, true, false)]
        public bool ExtractFormbyForm
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("ExtractFormbyForm", "接口", _taskId); }
        }
        #endregion

        #region 数据上报

        /// <summary>
        /// Per-task, unlike the static options around it in this region.
        /// </summary>
        [SystemOption("UploadInOrder", "逐级上报", "数据上报", true, 20, true, false)]
        public bool UploadInOrder
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("UploadInOrder", "数据上报", _taskId); }
        }

        [SystemOption("UserUploadDeadline", "启用上报截止时间", "数据上报", true, 22)]
        public static bool UserUploadDeadline
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("UserUploadDeadline", "数据上报"); }
        }

        /// <summary>
        /// The default is a comma-separated list of letter:number pairs. This property returns the
        /// raw string and leaves any parsing to its callers.
        /// </summary>
        [SystemOption("UploadDeadline", "上报截止时间", "数据上报", "N:30,H:20,J:15,Y:10,X:5,R:1,Z:2,B:1", 23)]
        public static string UploadDeadline
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("UploadDeadline", "数据上报"); }
        }

        [SystemOption("RejectFormAfterRejectEntity", "单位加表单上报方式下，退回单位后自动退回表单", "数据上报", true, 24)]
        public static bool RejectFormAfterRejectEntity
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("RejectFormAfterRejectEntity", "数据上报"); }
        }

        [SystemOption("DataReportExplain", "启用上报说明", "数据上报", false, 24)]
        public static bool DataReportExplain
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("DataReportExplain", "数据上报"); }
        }

        [SystemOption("FilterReadOnlyLink", "过滤只读数据链接", "数据录入", true, 27, true)]
        public static bool FilterReadOnlyLink
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("FilterReadOnlyLink", "数据录入"); }
        }

        [SystemOption("SubjectLinkFieldsControl", "科目关联指标控制", "数据录入", false, 29, true)]
        public static bool SubjectLinkFieldsControl
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("SubjectLinkFieldsControl", "数据录入"); }
        }

        [SystemOption("UserProfileMaxInSession", "用户个性化设置信息在Session中记录最大数", "数据录入", 20, 30)]
        public static int UserProfileMaxInSession
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("UserProfileMaxInSession", "数据录入"); }
        }

        [SystemOption("QueryCanEdit", "历史数据查看和汇总明细查看界面可编辑数据", "数据录入", true, 28, true)]
        public static bool QueryCanEdit
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("QueryCanEdit", "数据录入"); }
        }
        #endregion

        #region 其它

        /// <summary>
        /// The default "Lastest" matches the value part of the first list item exactly, spelling
        /// included, so any comparison against this option must use the same text.
        /// </summary>
        [SystemOption("BatchDownAttachModel", "附报文档批量下载", "其它", "Lastest", 2,
                      ListItems = new string[] { 
                        "Lastest|最新附件",
                        "All|所有附件"        
                 })]
        public static string BatchDownAttachModel
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("BatchDownAttachModel", "其它"); }
        }

        /// <summary>
        /// Comma-separated task identifiers returned as one raw string, defaulting to empty;
        /// splitting and matching against a task is left to callers.
        /// </summary>
        [SystemOption("ExcelExportRestrict", "不允许导出Excel的任务(任务标识,例:YS10,YS20)", "数据录入", "", 17)]
        public static string ExcelExportRestrict
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("ExcelExportRestrict", "数据录入"); }
        }

        [SystemOption("PdfExportRestrict", "不允许导出PDF的任务(任务标识,例:YS10,YS20)", "数据录入", "", 18)]
        public static string PdfExportRestrict
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("PdfExportRestrict", "数据录入"); }
        }

        [SystemOption("HomeShowDateTime", "首页底部显示日期", "其它", false, 24)]
        public static bool HomeShowDateTime
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("HomeShowDateTime", "其它"); }
        }

        [SystemOption("TaskManagerUse", "启用全局任务时期", "其它", false, 24)]
        public static bool TaskManagerUse
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("TaskManagerUse", "其它"); }
        }

        /// <summary>
        /// Per-task boolean, read with the task id this instance was built for.
        /// </summary>
        [SystemOption("GatherBeforeUpload", "上报之前检查汇总", "数据上报", true, 40, true, false)]
        public bool GatherBeforeUpload
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("GatherBeforeUpload", "数据上报", _taskId); }
        }

        [SystemOption("ShowAllFormGroupItem", "显示“所有表单”分组页签", "数据录入", true, 40, true, false)]
        public bool ShowAllFormGroupItem
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("ShowAllFormGroupItem", "数据录入", _taskId); }
        }

        [SystemOption("MaxRowPerPage", "明细查看每页记录数", "数据录入", 200, 45)]
        public static int MaxRowPerPage
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("MaxRowPerPage", "数据录入"); }
        }

        [SystemOption("ChinaMobileUserName", "移动短信平台用户名", "其它", null, 1, true)]
        public static string ChinaMobileUserName
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("ChinaMobileUserName", "其它"); }
        }

        [SystemOption("ChinaMobilePassWord", "移动短信平台密码", "其它", null, 2, true)]
        public static string ChinaMobilePassWord
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("ChinaMobilePassWord", "其它"); }
        }

        [SystemOption("ChinaMobileMsgUrl", "移动短信平台地址", "其它", null, 3, true)]
        public static string ChinaMobileMsgUrl
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("ChinaMobileMsgUrl", "其它"); }
        }

        /// <summary>
        /// Same "value|label" list format as the other choice options; the default "ChinaMobile" is
        /// the value of the first item.
        /// </summary>
        [SystemOption("SendMessageOperator", "短信平台发送运营商", "其它", "ChinaMobile", 4,
                      ListItems = new string[] {
                    "ChinaMobile|中国移动",
                    "ChinaUnicom|中国联通"
        })]
        public static string SendMessageOperator
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("SendMessageOperator", "其它"); }
        }

        [SystemOption("ImportNullToNonEmptyField", "excel导入-如果非空指标对应的值为空，允许导入", "数据录入", false, 1000)]
        public static bool ImportNullToNonEmptyField
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("ImportNullToNonEmptyField", "数据录入"); }
        }

        [SystemOption("ShowTableCodeInCurrent", "显示存储表标识", "数据录入", false, 1213)]
        public static bool ShowTableCodeInCurrent
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("ShowTableCodeInCurrent", "数据录入"); }
        }

        /// <summary>
        /// Per-task code stored as text, "0" to "7". Codes "1" to "7" are the keys of
        /// _CanUploadWithExplain, which turns a code into the set of check kinds it allows. "0" has
        /// no entry there, so it allows none.
        /// </summary>
        [SystemOption("CanUploadIfExplainedOnTypes", "全部填写出错说明后允许上报的审核错误类型", "数据上报", "1", 41, true, false,
            ListItems = new string[]{
                "0|无",
                "1|所有类型",
                "2|错误与警告",
                "3|错误与提示",
                "4|警告与提示",
                "5|错误",
                "6|警告",
                "7|提示",
            })]
        public String CanUploadIfExplainedOnTypes
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("CanUploadIfExplainedOnTypes", "数据上报", _taskId); }
        }

        /// <summary>
        /// Maps each option code to the FormulaCheckKind values, stored as ints, that may be
        /// uploaded once explained. It is filled once in the static constructor and only read after
        /// that.
        /// </summary>
        private static readonly Dictionary<string, HashSet<int>> _CanUploadWithExplain;

        /// <summary>
        /// Runs once, before the first use of any static member of DataOptions, so the table is
        /// complete before CanUploadIfExplained reads it.
        /// </summary>
        static DataOptions()
        {
            // The capacity of 7 matches the seven codes added below; Add throws on a repeated key,
            // so each code can appear only once.
            _CanUploadWithExplain = new Dictionary<string, HashSet<int>>(7);
            // Code "1" is the only set that holds FE_VERIFY; every later set is a subset of it.
            HashSet<int> searchType = new HashSet<int>();
            searchType.Add((int)FormulaCheckKind.FE_VERIFY);
            searchType.Add((int)FormulaCheckKind.FE_TUOZHAN);
            searchType.Add((int)FormulaCheckKind.FE_WARNING);
            searchType.Add((int)FormulaCheckKind.FE_PROMPT);
            _CanUploadWithExplain.Add("1", searchType);
            // A fresh HashSet for each code keeps the entries independent. Reusing one set would
            // leave every key pointing at the same, merged contents.
            searchType = new HashSet<int>();
            searchType.Add((int)FormulaCheckKind.FE_TUOZHAN);
            searchType.Add((int)FormulaCheckKind.FE_WARNING);
            _CanUploadWithExplain.Add("2", searchType);
            searchType = new HashSet<int>();
            searchType.Add((int)FormulaCheckKind.FE_TUOZHAN);
            searchType.Add((int)FormulaCheckKind.FE_PROMPT);
            _CanUploadWithExplain.Add("3", searchType);
            searchType = new HashSet<int>();
            searchType.Add((int)FormulaCheckKind.FE_WARNING);
            searchType.Add((int)FormulaCheckKind.FE_PROMPT);
            _CanUploadWithExplain.Add("4", searchType);
            // Codes "5" to "7" each hold a single kind.
            searchType = new HashSet<int>();
            searchType.Add((int)FormulaCheckKind.FE_TUOZHAN);
            _CanUploadWithExplain.Add("5", searchType);
            searchType = new HashSet<int>();
            searchType.Add((int)FormulaCheckKind.FE_WARNING);
            _CanUploadWithExplain.Add("6", searchType);
            searchType = new HashSet<int>();
            searchType.Add((int)FormulaCheckKind.FE_PROMPT);
            _CanUploadWithExplain.Add("7", searchType);
        }

        /// <summary>
        /// Builds a temporary instance to read the per-task code, then checks that the code is
        /// known and that its set contains the given kind. For example, with code "4", FE_WARNING
        /// returns true and FE_TUOZHAN returns false. With "0" or any unlisted text, the lookup
        /// fails and the result is false.
        /// </summary>
        public static bool CanUploadIfExplained(FormulaCheckKind fmlCheckType, int taskId)
        {
            DataOptions optionTool = new DataOptions(taskId);
            var key = optionTool.CanUploadIfExplainedOnTypes;
            HashSet<int> searchType;
            // The && short-circuits, so Contains runs only after TryGetValue has found a set and
            // searchType is never null there.
            return _CanUploadWithExplain.TryGetValue(key, out  searchType) && searchType.Contains((int)fmlCheckType);
        }

        /// <summary>
        /// This attribute overload takes a SystemOptionEditMode value among its arguments, yet the
        /// getter reads the option without a task id.
        /// </summary>
        [SystemOption("Check7orHTable", "7表H表只读", "数据录入", false, SystemOptionEditMode.DependenOnTask, 1, true)]
        public static bool Check7orHTable
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("Check7orHTable", "数据录入"); }
        }

        [SystemOption("GatherUnitReadOnlyExcept", "7表H表只读，除了表单(如:F10,Z06)", "数据录入", null, 1, true, true)]
        public String GatherUnitReadOnlyExcept
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("GatherUnitReadOnlyExcept", "数据录入"); }
        }

        /// <summary>
        /// Uses the same edit-mode overload as Check7orHTable, with a true default.
        /// </summary>
        [SystemOption("PageWhenGradeTotal", "分级合计时启用分页", "数据录入", true, SystemOptionEditMode.DependenOnTask, 0, true)]
        public static bool PageWhenGradeTotal
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("PageWhenGradeTotal", "数据录入"); }
        }

        [SystemOption("EditUnrejectedFormData", "允许编辑非退回状态表单的数据", "数据录入", false, SystemOptionEditMode.DependenOnTask, 0, true, true, false)]
        public static bool EditUnrejectedFormData
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("EditUnrejectedFormData", "数据录入"); }
        }

        /// <summary>
        /// Choice option in "value|label" form; the default "Automatic" is the value of the first
        /// item.
        /// </summary>
        [SystemOption("AdministrativeDivisionCodeType", "行政区划编码方式", "其它", "Automatic", 1,
             ListItems = new string[] {
                 "Automatic|自动编码",
                 "Manual|手动编码"
        })]
        public static string AdministrativeDivisionCodeType
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("AdministrativeDivisionCodeType", "其它"); }
        }

        /// <summary>
        /// Per-task text option defaulting to empty, read with _taskId.
        /// </summary>
        [SystemOption("AdministrativeDivisionOrder", "行政区划级次", "其它", "", 2, true, true, false)]
        public String AdministrativeDivisionOrder
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("AdministrativeDivisionOrder", "其它", _taskId); }
        }

        /// <summary>
        /// The default "1" is the value of the first list item; the value is returned as text, not
        /// as a number.
        /// </summary>
        [SystemOption("AdministrativeDivisionEffectDateMode", "行政区划变更生效日期方式", "其它", "1", 3,
              ListItems = new string[] {
                  "1|上一个月的第一天",
                "2|日期偏移量"              
        })]
        public static string AdministrativeDivisionEffectDateMode
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("AdministrativeDivisionEffectDateMode", "其它"); }
        }

        /// <summary>
        /// Integer option whose default is negative, -30, so callers must allow values below zero.
        /// </summary>
        [SystemOption("AdministrativeDivisionEffectDateOffset", "行政区划变更生效日期偏移量", "其它", -30, 4)]
        public static int AdministrativeDivisionEffectDateOffset
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("AdministrativeDivisionEffectDateOffset", "其它"); }
        }

        /// <summary>
        /// Declared under its own group; the getter passes the same group string, so the two must
        /// stay aligned for the lookup to match the declaration.
        /// </summary>
        [SystemOption("ShowFormTreeInSelectFields", "启用表单树形选择页签", "查询", true, 40, true, false)]
        public bool ShowFormTreeInSelectFields
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("ShowFormTreeInSelectFields", "查询", _taskId); }
        }

        [SystemOption("ShowFormTree", "启用表单树页签", "数据录入", false, 50)]
        public static bool ShowFormTree
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("ShowFormTree", "数据录入"); }
        }

        [SystemOption("UseJSFormulaScript", "启用JS脚本公式引擎", "数据录入", false, 60)]
        public static bool UseJSFormulaScript
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("UseJSFormulaScript", "数据录入"); }
        }

        #endregion

        /// <summary>
        /// The options from here on use AuditComputeGroupName in both the attribute and the getter,
        /// so changing the constant moves them all together.
        /// </summary>
        [SystemOption("TreatNullAsZeroInCheck", "公式比较忽略零和空的差异", AuditComputeGroupName, true, 9)]
        public static bool TreatNullAsZeroInCheck
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("TreatNullAsZeroInCheck", AuditComputeGroupName); }
        }

        [SystemOption("OpenCheckFloatFilterData", "提示只显示错误数据", AuditComputeGroupName, false, 25, true)]
        public static bool OpenCheckFloatFilterData
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("OpenCheckFloatFilterData", AuditComputeGroupName); }
        }

        /// <summary>
        /// Integer count read fresh on each access; this getter applies no bounds to it.
        /// </summary>
        [SystemOption("MaxRepeatCalcCount", "全部运算最大重试次数（保持运算结果稳定）", AuditComputeGroupName, 3, 12)]
        public static int MaxRepeatCalcCount
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("MaxRepeatCalcCount", AuditComputeGroupName); }
        }


        /// <summary>
        /// Per-task option in the audit group, read with _taskId.
        /// </summary>
        [SystemOption("UseEnumCheck", "启用枚举字典检查", AuditComputeGroupName, false, 40, true, false)]
        public bool UseEnumCheck
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("UseEnumCheck", AuditComputeGroupName, _taskId); }
        }

        /// <summary>
        /// Returns the raw stored value; GetMaxErrorCount applies bounds to it.
        /// </summary>
        [SystemOption("MaxKeepCheckResultsInDb", "批量审核最大显示错误数目", AuditComputeGroupName, 5000, 11)]
        public static int MaxKeepCheckResultsInDb
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>("MaxKeepCheckResultsInDb", AuditComputeGroupName); }
        }

        /// <summary>
        /// Returns MaxKeepCheckResultsInDb bounded. Values below 10 are replaced by 5000 rather
        /// than raised to 10, and values above 100000 are capped at 100000. For example, 3 gives
        /// 5000, 800 stays 800, and 250000 gives 100000.
        /// </summary>
        public static int GetMaxErrorCount()
        {
            int v = MaxKeepCheckResultsInDb;
            // A zero or negative stored value also lands here and becomes 5000.
            if (v < 10)
            {
                v = 5000;
            }
            if (v > 100000)
            {
                v = 100000;
            }
            return v;
        }

        [SystemOption("RunAutoCalcOnFormSave", "表单保存时执行自动运算", AuditComputeGroupName,
                      true, 6)]
        public static bool RunAutoCalcOnFormSave
        {
            get
            {
                return
                    SystemOptionManager.GetSystemOptionValue<bool>(
                        "RunAutoCalcOnFormSave", AuditComputeGroupName);
            }
        }

        /// <summary>
        /// Global integer in the audit group; no limits are applied here.
        /// </summary>
        [SystemOption(
            "MaxBatchJobCount", "全审全算等批量操作并发数", AuditComputeGroupName, 10,
            13)]
        public static int MaxBatchJobCount
        {
            get
            {
                return
                    SystemOptionManager.GetSystemOptionValue<int>(
                        "MaxBatchJobCount", AuditComputeGroupName);
            }
        }

        /// <summary>
        /// Per-task, unlike the static audit options above it; the getter passes _taskId.
        /// </summary>
        [SystemOption("VerifyOnFormSave", "表单保存时执行审核", AuditComputeGroupName,
                      true, 7, true, false)]
        public bool VerifyOnFormSave
        {
            get
            {
                return
                    SystemOptionManager.GetSystemOptionValue<bool>(
                        "VerifyOnFormSave", AuditComputeGroupName, _taskId);
            }
        }
    }
}
