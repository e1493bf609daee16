/*
 * Serves the check-result viewing screen. Action dispatches named requests, and each handler reads
 * its inputs from the shared Provider dictionary and writes its outputs back there. The selected
 * check lives in Provider as CheckId. QueryCheckError sets it, reached directly or through
 * InitComboBox, and the tree, list, detail, export, rename and delete handlers read it, so a query
 * has to run before them. Detail handlers turn a 1-based page index into a start row, fetch an
 * HTML fragment and a total count, and wrap the fragment in a full page with script and stylesheet
 * text read from disk. Every generated page passes through UpdateCheckErrorColor, which swaps
 * default colors for those set in system options.
 */
namespace CaltaFen.ROL.FmlRun.CS.Check
{
    using CaltaFen.ROL.ModelDefine.CheckCal;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;

    /// <summary>
    /// 审核结果查看Model
    /// </summary>
    public class FormCheckResultModel : UI.Core.Model
    {
        #region 常量

        /// <summary>
        /// Folder name that CheckFileExists substitutes for the current theme's name when a
        /// stylesheet is missing under the current theme.
        /// </summary>
        private const string BaseTheme = "BaseTheme";

        /// <summary>
        /// Module name attached to every log entry written by this model through WriteLog.
        /// </summary>
        private const string ModuleName = "审核结果查看模块";


        #region 字符窜颜色常量

        /// <summary>
        /// Default color strings looked for in the generated HTML. UpdateCheckErrorColor uses each
        /// one as a case-insensitive regex pattern and replaces it with the matching color from
        /// CheckSysOption.
        /// </summary>
        private const string ErrorColor = "#4DB34D";

        private const string WarningColor = "#c45e3f";

        private const string PromptColor = "#0ea2e7";

        private const string EntityColor = "#000000";

        private const string FormColor = "#808080";

        #endregion

        #endregion

        /// <summary>
        /// 审核id
        /// </summary>
        private Guid CheckId
        {
            // When Provider has no "CheckId", this returns Guid.Empty. Otherwise it parses the
            // stored text with the Guid constructor, which throws FormatException on text that is
            // not a Guid.
            get
            {
                Guid checkId = Guid.Empty;
                if (Provider["CheckId"] != null)
                {
                    checkId = new Guid(Provider["CheckId"].ToString());
                    return checkId;
                }
                return checkId;
            }
            set
            {
                // Stored in "N" format (32 hex digits, no hyphens), the same format
                // QueryCheckError uses for the keys of CheckList.
                Provider["CheckId"] = value.ToString("N");
            }
        }

        /// <summary>
        /// Uses the filter object the UI placed in Provider when it has the right type. Otherwise
        /// every read builds a new default that turns on the error, prompt and warning types; this
        /// initializer does not set IsShowInfluReport.
        /// </summary>
        private CheckResultOptionItem OptionItem
        {
            get
            {
                object optionItem = Provider["OptionItem"];

                if (optionItem != null && optionItem is CheckResultOptionItem)
                {
                    return (CheckResultOptionItem)optionItem;
                }

                return new CheckResultOptionItem()
                {
                    IsShowErrorType = true,
                    IsShowPromptType = true,
                    IsShowWarningType = true
                };
            }
        }

        #region override methods

        /// <summary>
        /// 执行Model方法
        /// </summary>
        /// <param name="name"></param>
        public override void Action(string name)
        {
            // Unknown action names fall through and do nothing. "QueryCheckError" and
            // "CancleQueryCheckError" run the same method, whose branch depends on
            // Provider["IsQuery"] rather than on which name was sent.
            switch (name)
            {
                //初始化任务、时间、报表方案
                case "InitComboBox":
                    InitComboBox();
                    break;
                case "QueryCheckError":
                case "CancleQueryCheckError":
                    QueryCheckError();
                    break;
                //初始化实体树
                case "InitEntityTree":
                    InitEntityTree();
                    break;
                //初始化报表公式列表
                case "InitFormulaList":
                    InitFormulaList();
                    break;
                case "GetAllInfo":
                    GetAllInfo();
                    break;
                //根据选中实体树得到相关公式结果信息
                case "GetInfoByEntitys":
                    GetInfoByEntitys();
                    break;

                //根据选中报表列表得到相关公式结果信息
                case "GetInfoByForm":
                    GetInfoByForm();
                    break;

                //查看某个公式相关的结果信息
                case "GetInfoByFml":
                    GetInfoByFml();
                    break;

                //导出数据
                case "ExportData":
                    ExportData();
                    break;

                //删除一条记录
                case "Delete":
                    Delete();
                    break;

                //删除所有记录
                case "AllDetele":
                    AllDelete();
                    break;

                case "EditCheckName":
                    EditCheckName();
                    break;

                // The action name carries an "Action" prefix, unlike the other cases.
                case "ActionGetInfoByAllForm":
                    GetInfoByAllForm();
                    break;

            }
        }

        /// <summary>
        /// Resolves the ROL context from the framework context and takes its user id.
        /// QueryCheckError uses it to scope stored checks, and every handler that logs uses it too.
        /// </summary>
        private int GetUserId(Nep.IContext context)
        {
            Framework.ROLContext rolContext = Nep.Context.GetRolContext(context);

            return rolContext.UserID;
        }

        /// <summary>
        /// 查询审核记录
        /// </summary>
        private void QueryCheckError()
        {
            // With IsQuery true, the method filters checks by task, period, data area, formula
            // scheme, entities and users. With false, it reads the current user's checks and
            // copies the first one's filters back so the query panel shows them. Either way, a
            // non-empty result fills CheckList and selects the first check.
            bool isQuery;

            // A missing or unparsable IsQuery ends the call and leaves CheckId and CheckList as
            // they were.
            if (Provider["IsQuery"] == null || (!bool.TryParse((Provider["IsQuery"]).ToString(), out isQuery)))
            {
                return;
            }

            FmlCheck.ICheckDataAccess checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);

            List<FmlCheck.ICheckBaseInfo> checkList;

            if (isQuery)
            {
                int taskId;
                int formulaSchemeId = 0;

                // A filtered query needs a numeric TaskId; without one, nothing in Provider
                // changes.
                if (Provider["TaskId"] == null || (!int.TryParse((Provider["TaskId"]).ToString(), out taskId)))
                {
                    return;
                }

                // If FormulaId is missing or not numeric, TryParse leaves 0. The scheme then falls
                // back to the task's first formula scheme, then to the scheme of the user's first
                // stored check, and stays 0 when both lists are empty.
                if (Provider["FormulaId"] == null || (!int.TryParse((Provider["FormulaId"]).ToString(), out formulaSchemeId)))
                {
                    // The task definition is looked up so its ID can be passed to the scheme
                    // query.
                    ROL.Definitions.TaskDefine taskDefine = CaltaFen.ROL.UI.Common.DataQuery.QueryCommon.GetTaskDefine(Context, taskId);
                    List<Definitions.FormulaSchemeDefine> allFormSchemesById = Definitions.FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController()
                        .GetAllFormulaSchemeDefines(taskDefine.ID).ToList();

                    if (allFormSchemesById.Count > 0)
                    {
                        formulaSchemeId = allFormSchemesById[0].ID;
                    }
                    else
                    {
                        List<FmlCheck.ICheckBaseInfo> checkInfos = checkDataAccess.ReadAllCheckInfo(GetUserId(Context)).ToList();

                        if (checkInfos.Count > 0)
                        {
                            formulaSchemeId = checkInfos[0].FormulaSchemeId;
                        }
                    }

                }

                // A missing Period or DataAreaCode becomes an empty string, and a missing
                // EntityKeys or UserInfos becomes an empty list. A value that is present but not a
                // List<string> becomes null through the as cast.
                string period = Provider["Period"] == null ? string.Empty : (Provider["Period"]).ToString();
                string dataAreaCode = Provider["DataAreaCode"] == null ? string.Empty : (Provider["DataAreaCode"]).ToString();
                List<string> entityKeys = (Provider["EntityKeys"] == null ? new List<string>() : (Provider["EntityKeys"] as List<string>));
                List<string> userInfos = (Provider["UserInfos"] == null ? new List<string>() : (Provider["UserInfos"] as List<string>));

                // The final filter argument is an empty list created with capacity 0.
                checkList
                    = checkDataAccess.QueryCheck(taskId, period, dataAreaCode, formulaSchemeId, entityKeys, userInfos, new List<string>(0));

            }
            else
            {
                // Unfiltered path: all checks stored for the current user, in the order the data
                // layer returns them.
                checkList = checkDataAccess.ReadAllCheckInfo(GetUserId(Context)).ToList();

                if (checkList.Count > 0)
                {
                    FmlCheck.ICheckBaseInfo checkInfo = checkList[0];
                    // Writes the first check's task, period, data area and scheme back for the
                    // query panel. FormulaId is stored as a string, and TaskId keeps its own type;
                    // readers call ToString and TryParse on both, so either form parses.
                    Provider["TaskId"] = checkInfo.TaskId;
                    Provider["Period"] = checkInfo.PeriodCode;
                    Provider["DataAreaCode"] = checkInfo.DataAreaCode;
                    Provider["FormulaId"] = checkInfo.FormulaSchemeId.ToString();

                }

            }

            // An empty or null result leaves the earlier CheckId and CheckList in Provider
            // unchanged.
            if (checkList == null || checkList.Count == 0)
            {
                return;
            }

            // Maps each check's Guid in "N" format to its description for the check picker.
            // Dictionary.Add throws ArgumentException if two checks share a Guid.
            Dictionary<string, string> checkDict = new Dictionary<string, string>();

            foreach (var checkBaseInfo in checkList)
            {
                checkDict.Add(checkBaseInfo.CheckGuid.ToString("N"), checkBaseInfo.CheckDesc);
            }

            // The first check in the list becomes the selected one; every later handler reads it
            // through CheckId.
            CheckId = checkList[0].CheckGuid;
            Provider["CheckList"] = checkDict;
        }

        private void WriteLog(Definitions.LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            // Builds the log record with LogUtils and writes it through LogInsideTransaction on
            // the current context.
            Context.LogInsideTransaction(Definitions.LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
        }

        /// <summary>
        /// Renames the selected check to Provider["CheckName"]. That value must be present, because
        /// it is read with ToString before the try block, so a missing name is not turned into an
        /// alert.
        /// </summary>
        private void EditCheckName()
        {
            Guid checkId = CheckId;
            string checkName = Provider["CheckName"].ToString();
            FmlCheck.ICheckDataAccess checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);

            // Success and failure both set AlertMessage and write a log entry; only the failure
            // entry carries the exception message as its detail.
            try
            {
                checkDataAccess.UpdataCheckTitle(checkId, checkName);
                Provider["AlertMessage"] = "修改成功。";
                // StringBuilder.Append(Guid) writes the Guid's default hyphenated form, so the log
                // text shows the id with hyphens even though Provider stores it in "N" form.
                StringBuilder stringbuilder = new StringBuilder("将审核ID为");
                stringbuilder.Append(checkId).Append("的标题修改为").Append(checkName).Append("成功");
                WriteLog(Definitions.LogKind.OperateSuccess, stringbuilder.ToString(), "", GetUserId(Context), ModuleName);
            }
            catch (Exception ex)
            {
                Provider["AlertMessage"] = "修改失败。" + ex.Message;
                StringBuilder stringbuilder = new StringBuilder("将审核ID为");
                stringbuilder.Append(checkId).Append("的标题修改为").Append(checkName).Append("失败");
                WriteLog(Definitions.LogKind.OperateFailure, stringbuilder.ToString(), ex.Message, GetUserId(Context), ModuleName);
            }

        }
        /// <summary>
        /// 删除所有审核记录
        /// </summary>
        private void AllDelete()
        {
            // DealAllCheckRecord takes no user or check argument. On failure, the exception
            // message goes only to AlertMessage, and the log entry's detail is left empty.
            FmlCheck.ICheckDataAccess checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);

            try
            {
                checkDataAccess.DealAllCheckRecord();
                Provider["AlertMessage"] = "删除成功。";
                WriteLog(Definitions.LogKind.OperateSuccess, "删除所有的审核记录成功", "", GetUserId(Context), ModuleName);
            }
            catch (Exception ex)
            {
                Provider["AlertMessage"] = "删除所有的审核记录失败。" + ex.Message;
                WriteLog(Definitions.LogKind.OperateFailure, "删除所有的审核记录失败", "", GetUserId(Context), ModuleName);
            }

        }

        /// <summary>
        /// 删除审核结果的某一个记录
        /// </summary>
        private void Delete()
        {
            // The record to delete is whatever CheckId holds; if Provider has no CheckId,
            // Guid.Empty is what gets passed to DealCheckRecord.
            Guid checkId = CheckId;
            try
            {
                FmlCheck.ICheckDataAccess checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);
                checkDataAccess.DealCheckRecord(CheckId);
                Provider["AlertMessage"] = "删除成功。";
                StringBuilder stringbuilder = new StringBuilder("将审核ID为");
                stringbuilder.Append(checkId).Append("的记录删除成功");
                WriteLog(Definitions.LogKind.OperateSuccess, stringbuilder.ToString(), "", GetUserId(Context), ModuleName);
            }
            catch (Exception ex)
            {
                Provider["AlertMessage"] = "删除失败。" + ex.Message;
                StringBuilder stringbuilder = new StringBuilder("将审核ID为");
                stringbuilder.Append(checkId).Append("的记录删除失败");
                WriteLog(Definitions.LogKind.OperateFailure, stringbuilder.ToString(), "", GetUserId(Context), ModuleName);
            }

        }

        /// <summary>
        /// 导出审核信息
        /// </summary>
        private void ExportData()
        {
            // Needs a numeric TaskId and returns without output otherwise. IsTxt and TabIndex are
            // cast directly outside the try block, so they must be present as bool and int.
            // TabIndex picks the content: 0 is the summary, 1 is entities, 2 is forms or formulas.
            // Any other value leaves exportData null, and that null is still written to Provider.
            Guid checkId = CheckId;
            int taskId;
            if (Provider["TaskId"] == null || (!int.TryParse((Provider["TaskId"]).ToString(), out taskId)))
            {
                return;
            }

            bool isTxt = (bool)Provider["IsTxt"];

            int tabIndex = (int)Provider["TabIndex"];

            // IsTxt picks the text exporter; otherwise CheckResultExport runs with
            // ErrorStyleEnum.NoWait. Both expose the same ICheckResultExport calls used below.
            ICheckResultExport exporter;
            if (isTxt)
            {
                exporter = new CheckResultTxtExport(Context);
            }
            else
            {
                exporter = new CheckResultExport(Context, FmlCheck.ErrorStyleEnum.NoWait);
            }

            string exportData = null;
            try
            {
                switch (tabIndex)
                {
                    //整体统计信息
                    case 0:
                        FmlCheck.ICheckBaseInfo checkBaseInfo;
                        // The summary export also returns the check's base info, which is passed
                        // on to the export log.
                        exportData = exporter.GetDivHtmlStatisticInfoByCheckId(checkId, out checkBaseInfo);
                        CheckResultExportLog.WriteStaticOutInfo(checkBaseInfo, Context, true, isTxt);
                        break;

                    //实体
                    case 1:
                        {
                            // SelectEntitys must be a List<string>. An explicit selection is
                            // exported only when it is non-empty and IsShowAllEntity is false.
                            // Otherwise the whole check is exported and logged with the
                            // all-entities flag true and a null error manager.
                            string[] selectEntitys = ((List<string>)(Provider["SelectEntitys"])).ToArray();
                            FmlCheck.CheckDataAccessImpl checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);
                            FmlCheck.ICheckBaseInfo checkInfo = checkDataAccess.ReadCheckBaseInfo(checkId);
                            bool isShowAllEntity = (bool)Provider["IsShowAllEntity"];

                            if (selectEntitys.Length > 0 && !isShowAllEntity)
                            {
                                FmlCheck.IEntityErrorManager entityErrorManager;
                                exportData = exporter.GetDivHtmlEntityInfo(checkId, selectEntitys, out entityErrorManager);

                                CheckResultExportLog.WriteEntityOutInfo(entityErrorManager, checkInfo, Context, false, true, isTxt);
                            }
                            else
                            {
                                exportData = exporter.GetDivHtmlByCheckId(checkId, false);
                                CheckResultExportLog.WriteEntityOutInfo(null, checkInfo, Context, true, true, isTxt);
                            }
                        }
                        break;

                    //报表
                    case 2:
                        {
                            // GetFormId returns -2 when TaskId or FormId is not numeric, and FmlId
                            // uses -2 for "none" too. A chosen form wins over a formula scheme,
                            // and with neither the whole check is exported. For example, FormId
                            // "15" exports form 15 whatever FmlId is; no FormId with FmlId 3
                            // exports scheme 3.
                            int formId = GetFormId();
                            //公式方案
                            int formulaSolutionId = (int)Provider["FmlId"];
                            FmlCheck.CheckDataAccessImpl checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);
                            FmlCheck.ICheckBaseInfo checkInfo = checkDataAccess.ReadCheckBaseInfo(checkId);
                            if (formId != -2)
                            {
                                exportData = exporter.GetDivHtmlFormInfo(checkId, formId);
                                CheckResultExportLog.WriteFormsOutInfo(formId, checkInfo, Context, false, true, isTxt);
                            }
                            else if (formulaSolutionId != -2)
                            {
                                exportData = exporter.GetDivHtmlFormulaInfo(checkId, formulaSolutionId);
                                CheckResultExportLog.WriteFormulaOutInfo(formulaSolutionId, checkInfo, Context, false, true, isTxt);
                            }
                            else
                            {
                                exportData = exporter.GetDivHtmlByCheckId(checkId, false);
                                CheckResultExportLog.WriteFormsOutInfo(formId, checkInfo, Context, true, true, isTxt);
                            }
                        }
                        break;
                }

                // Reached only without an exception. On error, AlertMessage holds the message and
                // ExportData keeps its earlier value.
                Provider["ExportData"] = exportData;

            }
            catch (Exception ex)
            {
                Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// The root is the application's physical path during a web request, otherwise the
        /// AppDomain base directory. The method concatenates the theme's AppTheme.css and the
        /// module's CheckCal.css, skipping any that are still missing after the BaseTheme fallback.
        /// It returns an empty string if neither exists and null only when there is no root.
        /// </summary>
        private static string GetStyle()
        {
            string rootPath = HttpContext.Current != null ? HttpContext.Current.Request.PhysicalApplicationPath
                : AppDomain.CurrentDomain.BaseDirectory;
            if (rootPath != null)
            {
                StringBuilder styleBuilder = new StringBuilder();
                string appThemesPath = Path.Combine(rootPath, @"App_Themes\" + UI.Model.ThemeSetting.CurrentTheme.Name + @"\AppTheme.css");
                string checkThemePath = Path.Combine(rootPath, @"Modules\Formula\App_Themes\CheckCal.css");

                appThemesPath = CheckFileExists(appThemesPath);
                checkThemePath = CheckFileExists(checkThemePath);

                if (File.Exists(appThemesPath))
                {
                    styleBuilder.Append(File.ReadAllText(appThemesPath));
                }
                if (File.Exists(checkThemePath))
                {
                    styleBuilder.Append(File.ReadAllText(checkThemePath));
                }

                return styleBuilder.ToString();
            }

            return null;
        }

        /// <summary>
        /// Returns the path unchanged if the file exists. Otherwise String.Replace swaps every
        /// occurrence of the current theme name for BaseTheme, including any in the root part. For
        /// example, App_Themes\Blue\AppTheme.css becomes App_Themes\BaseTheme\AppTheme.css. The
        /// result is not checked here; GetStyle checks File.Exists again.
        /// </summary>
        private static string CheckFileExists(string fileName)
        {
            string newFilePath = fileName;

            if (!File.Exists(fileName))
            {
                newFilePath = fileName.Replace(UI.Model.ThemeSetting.CurrentTheme.Name, BaseTheme);
            }

            return newFilePath;
        }

        /// <summary>
        /// Reads a file from the module's DataCheck\js folder and returns null when the root or
        /// file is missing. StringBuilder.Append of a null string adds nothing, so a missing script
        /// just drops out of the page.
        /// </summary>
        private static string GetScript(string fileName)
        {
            string rootPath = HttpContext.Current != null ? HttpContext.Current.Request.PhysicalApplicationPath
                     : AppDomain.CurrentDomain.BaseDirectory;

            if (rootPath != null)
            {
                string filePath = Path.Combine(rootPath, @"Modules\Formula\DataCheck\js\" + fileName);
                if (File.Exists(filePath))
                {
                    return File.ReadAllText(filePath);
                }
            }
            return null;

        }

        /// <summary>
        /// Same lookup as GetScript, but for one fixed jQuery file name in that folder.
        /// </summary>
        private static string GetJQuery()
        {
            string rootPath = HttpContext.Current != null ? HttpContext.Current.Request.PhysicalApplicationPath
                     : AppDomain.CurrentDomain.BaseDirectory;
            if (rootPath != null)
            {
                string filePath = Path.Combine(rootPath, @"Modules\Formula\DataCheck\js\jquery-1.3.2(2).js");
                if (File.Exists(filePath))
                {
                    return File.ReadAllText(filePath);
                }
            }
            return null;
        }


        /// <summary>
        /// 通过公式得到审核结果信息
        /// </summary>
        private void GetInfoByFml()
        {
            // FmlId, FormulaHtmlIndex and PerPageHtmlCount must be ints in Provider, since each is
            // cast directly.
            Guid checkId = CheckId;

            int fmlId = (int)Provider["FmlId"];

            // Turns the 1-based page index into a 1-based start row, despite the variable's name.
            // For example, page 3 with 20 per page gives (3-1)*20+1 = 41.
            int perPageHtmlCount = ((int)Provider["FormulaHtmlIndex"] - 1) * (int)Provider["PerPageHtmlCount"] + 1;

            var condition =
                   new FmlCheck.EntityErrorDetailQueryConditionByFormula(Context.Dao.DatabaseType, checkId, fmlId, null,
                           perPageHtmlCount, (int)Provider["PerPageHtmlCount"], OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport);



            // HTML fragment for this one page, filtered by the error, warning, prompt and
            // influence flags of OptionItem.
            string html = ((ROL.FmlCheck.ErrorInfo)FmlCheck.ErrorInfo.InstanceWithClass(Context.Dao, false)).GetEntityErrorInfoByFml(condition);

            FmlCheck.ICheckDataAccess checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);

            // The same condition, with -1 for start and size instead of page values, gives the
            // count stored in FormulaHtmlCount as the pager total.
            int formCount = checkDataAccess.GetEntityErrorByFmlCount(new FmlCheck.EntityErrorDetailQueryConditionByFormula(Context.Dao.DatabaseType, checkId, fmlId, null, -1, -1,
                OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport));
            Provider["FormulaHtmlCount"] = formCount;

            StringBuilder allResultHtml = new StringBuilder();

            // Page shape: jQuery and ui-showDialog.js in script tags, then the two result scripts,
            // then a head holding the stylesheet. The body holds the fragment inside the result
            // list, then an empty checkErrorExplainTip div. The scripts come before the head
            // element.
            allResultHtml.Append(@"<html><script language=""javascript"" type=""text/javascript"">");
            allResultHtml.Append(GetJQuery());
            allResultHtml.Append(@"</script>");
            allResultHtml.Append(@"<script language=""javascript"" type=""text/javascript"">");
            allResultHtml.Append(GetScript("ui-showDialog.js"));
            allResultHtml.Append(@"</script>");
            // These two script files are appended as they are, with no surrounding script tags.
            allResultHtml.Append(GetScript("CSCheckFormulaResult.js"));
            allResultHtml.Append(GetScript("CSCheckResult.js"));
            // The x-ua-compatible meta value asks Internet Explorer for IE7 document mode.
            allResultHtml.Append(@"<head><meta http-equiv=""x-ua-compatible"" content=""text/html; ie=7; charset=UTF-8"" /><style type=""text/css"">");
            allResultHtml.Append(GetStyle());
            allResultHtml.Append(@"</style>");
            allResultHtml.Append(@"</head>");
            allResultHtml.Append(@"<body>");
            allResultHtml.Append(@"<div><ul class='checkResultTopUl checkResultTopUlStyle' style='overflow: auto;'>");
            allResultHtml.Append(html);
            allResultHtml.Append(@"</ul></div>");
            allResultHtml.Append(@"<div id=""checkErrorExplainTip"" ></div>");
            allResultHtml.Append(@"</body></html>");

            // The color swap runs over the whole page, including the inlined scripts and CSS, so
            // any default color strings in those are replaced too.
            string finalResultHtml = UpdateCheckErrorColor(allResultHtml);


            Provider["Html"] = finalResultHtml;
        }

        /// <summary>
        /// 通过选中的表得到审核结果信息
        /// </summary>
        private void GetInfoByForm()
        {
            // Same flow as GetInfoByFml, but keyed by the form from GetFormId. Its count is
            // written to FormulaHtmlCount, the same key the formula view uses.
            Guid checkId = CheckId;
            int formId = GetFormId();
            int perPageHtmlCount = ((int)Provider["FormulaHtmlIndex"] - 1) * (int)Provider["PerPageHtmlCount"] + 1;

            var condition =
                   new FmlCheck.FormErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, formId, null,
                           perPageHtmlCount, (int)Provider["PerPageHtmlCount"], OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport);



            string html = ((ROL.FmlCheck.ErrorInfo)FmlCheck.ErrorInfo.InstanceWithClass(Context.Dao, false)).GetEntityErrorInfoByForm(condition);

            FmlCheck.ICheckDataAccess checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);

            int formCount = checkDataAccess.GetFormErrorInfoCount(new FmlCheck.FormErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, formId, null, -1, -1,
                OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport));
            Provider["FormulaHtmlCount"] = formCount;

            StringBuilder allResultHtml = new StringBuilder();

            allResultHtml.Append(@"<html><script language=""javascript"" type=""text/javascript"">");
            allResultHtml.Append(GetJQuery());
            allResultHtml.Append(@"</script>");
            allResultHtml.Append(@"<script language=""javascript"" type=""text/javascript"">");
            allResultHtml.Append(GetScript("ui-showDialog.js"));
            allResultHtml.Append(@"</script>");
            allResultHtml.Append(GetScript("CSCheckFormulaResult.js"));
            allResultHtml.Append(GetScript("CSCheckResult.js"));
            allResultHtml.Append(@"<head><meta http-equiv=""x-ua-compatible"" content=""text/html; ie=7; charset=UTF-8"" /><style type=""text/css"">");
            allResultHtml.Append(GetStyle());
            allResultHtml.Append(@"</style>");
            allResultHtml.Append(@"</head>");
            allResultHtml.Append(@"<body>");
            allResultHtml.Append(@"<div><ul class='checkResultTopUl checkResultTopUlStyle' style='overflow: auto;'>");
            allResultHtml.Append(html);
            allResultHtml.Append(@"</ul></div>");
            allResultHtml.Append(@"<div id=""checkErrorExplainTip"" ></div>");
            allResultHtml.Append(@"</body></html>");

            string finalResultHtml = UpdateCheckErrorColor(allResultHtml);


            Provider["Html"] = finalResultHtml;
        }

        /// <summary>
        /// TaskId is only validated, not returned. Both failure cases yield -2, the "no form
        /// chosen" marker that ExportData tests for. For example, TaskId "7" with FormId "15" gives
        /// 15; with FormId missing it gives -2.
        /// </summary>
        private int GetFormId()
        {
            int taskId;

            if (Provider["TaskId"] == null || (!int.TryParse((Provider["TaskId"]).ToString(), out taskId)))
            {
                return -2;
            }
            int formId;

            if (Provider["FormId"] == null || (!int.TryParse((Provider["FormId"]).ToString(), out formId)))
            {
                return -2;
            }

            return formId;
        }

        /// <summary>
        /// Entity-based detail over all entities (null entity array), paged by FormulaHtmlIndex,
        /// with its total written to FormulaHtmlCount.
        /// </summary>
        private void GetInfoByAllForm()
        {

            Guid checkId = CheckId;

            FmlCheck.IEntityErrorManager entityErrorManager;

            int perPageHtmlCount = ((int)Provider["FormulaHtmlIndex"] - 1) * (int)Provider["PerPageHtmlCount"] + 1;

            var condition =
                   new EntityErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, null,
                           perPageHtmlCount, (int)Provider["PerPageHtmlCount"], OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport);



            string html = ((ROL.FmlCheck.ErrorInfo)FmlCheck.ErrorInfo.InstanceWithClass(Context.Dao, false)).GetErrorInfoHtmlByEntity(condition, out entityErrorManager);

            FmlCheck.ICheckDataAccess checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);


            int formCount = checkDataAccess.GetEntityErrorInfoCount(new EntityErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, null, -1, -1,
                OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport));
            Provider["FormulaHtmlCount"] = formCount;

            StringBuilder allResultHtml = new StringBuilder();

            allResultHtml.Append(@"<html><script language=""javascript"" type=""text/javascript"">");
            allResultHtml.Append(GetJQuery());
            allResultHtml.Append(@"</script>");
            allResultHtml.Append(@"<script language=""javascript"" type=""text/javascript"">");
            allResultHtml.Append(GetScript("ui-showDialog.js"));
            allResultHtml.Append(@"</script>");
            allResultHtml.Append(GetScript("CSCheckFormulaResult.js"));
            allResultHtml.Append(GetScript("CSCheckResult.js"));
            allResultHtml.Append(@"<head><meta http-equiv=""x-ua-compatible"" content=""text/html; ie=7; charset=UTF-8"" /><style type=""text/css"">");
            allResultHtml.Append(GetStyle());
            allResultHtml.Append(@"</style>");
            allResultHtml.Append(@"</head>");
            allResultHtml.Append(@"<body>");
            allResultHtml.Append(@"<div><ul class='checkResultTopUl checkResultTopUlStyle' style='overflow: auto;'>");
            allResultHtml.Append(html);
            allResultHtml.Append(@"</ul></div>");
            allResultHtml.Append(@"<div id=""checkErrorExplainTip"" ></div>");
            allResultHtml.Append(@"</body></html>");

            string finalResultHtml = UpdateCheckErrorColor(allResultHtml);


            Provider["Html"] = finalResultHtml;

        }

        /// <summary>
        /// 通过选中的实体获取所有的实体信息
        /// </summary>
        private void GetInfoByEntitys()
        {

            // Pages through errors for the selected entities. It uses EntityHtmlIndex and
            // EntityHtmlCount, a pager separate from the formula and form views. SelectEntitys
            // must be present as a List<string>.
            Guid checkId = CheckId;

            FmlCheck.IEntityErrorManager entityErrorManager;

            List<string> selectEntitys = (List<string>)Provider["SelectEntitys"];

            // Same start-row rule, for example page 2 with 50 per page gives 51.
            int perPageHtmlCount = ((int)Provider["EntityHtmlIndex"] - 1) * (int)Provider["PerPageHtmlCount"] + 1;

            var condition =
                    new EntityErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, selectEntitys.ToArray(),
                            perPageHtmlCount, (int)Provider["PerPageHtmlCount"], OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport);

            string html = ((ROL.FmlCheck.ErrorInfo)FmlCheck.ErrorInfo.InstanceWithClass(Context.Dao, false)).GetErrorInfoHtmlByEntity(condition, out entityErrorManager);

            FmlCheck.ICheckDataAccess checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);

            // With an empty selection, the total is counted with a null entity array; otherwise it
            // is counted over the selected keys. The page query itself always passes the array,
            // even when it is empty.
            int formCount = selectEntitys.Count == 0 ? checkDataAccess.GetEntityErrorInfoCount(new EntityErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, null, -1, -1,
                OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport)) :
                checkDataAccess.GetEntityErrorInfoCount(new EntityErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, selectEntitys.ToArray(), -1, -1,
                OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport));
            Provider["EntityHtmlCount"] = formCount;

            StringBuilder allResultHtml = new StringBuilder();

            allResultHtml.Append(@"<html><script language=""javascript"" type=""text/javascript"">");
            allResultHtml.Append(GetJQuery());
            allResultHtml.Append(@"</script>");
            allResultHtml.Append(@"<script language=""javascript"" type=""text/javascript"">");
            allResultHtml.Append(GetScript("ui-showDialog.js"));
            allResultHtml.Append(@"</script>");
            // Entity pages load CSCheckEntityResult.js where the formula and form pages load
            // CSCheckFormulaResult.js.
            allResultHtml.Append(GetScript("CSCheckEntityResult.js"));
            allResultHtml.Append(GetScript("CSCheckResult.js"));
            allResultHtml.Append(@"<head><meta http-equiv=""x-ua-compatible"" content=""text/html; ie=7; charset=UTF-8"" /><style type=""text/css"">");
            allResultHtml.Append(GetStyle());
            allResultHtml.Append(@"</style>");
            allResultHtml.Append(@"</head>");
            allResultHtml.Append(@"<body>");
            allResultHtml.Append(@"<div><ul class='checkResultTopUl checkResultTopUlStyle' style='overflow: auto;'>");
            allResultHtml.Append(html);
            allResultHtml.Append(@"</ul></div>");
            allResultHtml.Append(@"<div id=""checkErrorExplainTip"" ></div>");
            allResultHtml.Append(@"</body></html>");

            string finalResultHtml = UpdateCheckErrorColor(allResultHtml);


            Provider["Html"] = finalResultHtml;
        }




        /// <summary>
        /// 获取所有的审核信息
        /// </summary>
        private void GetAllInfo()
        {

            // Summary page: the check's base-info HTML followed by its statistics HTML, each from
            // its own ErrorInfo instance. The page has no paging or count, no dialog script and no
            // compatibility meta tag, and it loads CSCheckResultStatic.js.
            Guid checkId = CheckId;

            StringBuilder allResultHtml = new StringBuilder(((ROL.FmlCheck.ErrorInfo)FmlCheck.ErrorInfo.InstanceWithClass(Context.Dao, false)).GetCheckBaseInfoHtml(checkId));

            allResultHtml.Append(((ROL.FmlCheck.ErrorInfo)FmlCheck.ErrorInfo.InstanceWithClass(Context.Dao, false)).GetStasticHtml(checkId));

            string bodyHtml = @"<div><ul class='checkResultTopUl checkResultTopUlStyle' style='overflow: auto;'>" + allResultHtml + @"</ul></div>";

            StringBuilder finalAllResultHtml = new StringBuilder();

            finalAllResultHtml.Append(@"<html><script language=""javascript"" type=""text/javascript"">");
            finalAllResultHtml.Append(GetJQuery());
            finalAllResultHtml.Append(@"</script>");
            finalAllResultHtml.Append(GetScript("CSCheckResultStatic.js"));
            finalAllResultHtml.Append(@"<head><style type=""text/css"">");
            finalAllResultHtml.Append(GetStyle());
            finalAllResultHtml.Append(@"</style>");            
            finalAllResultHtml.Append(@"</head>");
            finalAllResultHtml.Append(@"<body>");
            finalAllResultHtml.Append(bodyHtml);
            finalAllResultHtml.Append(@"</body></html>");

            string finalResultHtml = UpdateCheckErrorColor(finalAllResultHtml);
            Provider["Html"] = finalResultHtml;

        }


        /// <summary>
        /// Five case-insensitive regex replacements run in a fixed order, each turning one default
        /// color into its configured value. The patterns hold only '#' and hex digits, which match
        /// literally here. Order matters: a configured value equal to a later default is rewritten
        /// again. For example, if ErrorColor is configured as the EntityColor default, the fourth
        /// pass turns it into the configured entity color.
        /// </summary>
        private string UpdateCheckErrorColor(StringBuilder resultHtml)
        {
            string finalResultHtml = resultHtml.ToString();

            finalResultHtml = Regex.Replace(finalResultHtml, ErrorColor, ROL.SystemOption.CheckSysOption.ErrorColor, RegexOptions.IgnoreCase);
            finalResultHtml = Regex.Replace(finalResultHtml, WarningColor, ROL.SystemOption.CheckSysOption.WarningColor, RegexOptions.IgnoreCase);
            finalResultHtml = Regex.Replace(finalResultHtml, PromptColor, ROL.SystemOption.CheckSysOption.PromptColor, RegexOptions.IgnoreCase);
            finalResultHtml = Regex.Replace(finalResultHtml, EntityColor, ROL.SystemOption.CheckSysOption.EntityColor, RegexOptions.IgnoreCase);
            finalResultHtml = Regex.Replace(finalResultHtml, FormColor, ROL.SystemOption.CheckSysOption.FormColor, RegexOptions.IgnoreCase);

            return finalResultHtml;
        }

        /// <summary>
        /// 初始化公式树
        /// </summary>
        private void InitFormulaList()
        {
            // Lists the formulas with errors on the form from GetFormId, in a window given by
            // Index and Count, which must be ints. Each formula's string array gets its code
            // appended, or its id as text when the definition is not found.
            Guid checkId = CheckId;

            int formId = GetFormId();

            int index = (int)Provider["Index"];

            int count = (int)Provider["Count"];

            FmlCheck.ICheckDataAccess checkDataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);

            Dictionary<int, string[]> formulaList = checkDataAccess.GetFmlErrorByForm(new FmlCheck.FormErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, formId, null,
                index, count, OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport));

            //更新公式名称
            Definitions.IFormulaDefinitionsController controller = ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();

            // ElementAt re-enumerates Keys on each pass, so replacing a value below never happens
            // while an enumeration is open.
            for (int i = 0; i < formulaList.Keys.Count; i++)
            {
                int formulaid = formulaList.Keys.ElementAt(i);

                Definitions.FormulaDefine fd = controller.QueryFormulaDefine(formulaid);

                List<string> formula = formulaList[formulaid].ToList();

                if (fd == null)
                {
                    // For example, formula 42 with no definition gets "42" appended as its last
                    // element.
                    formula.Add(formulaid.ToString());
                }
                else
                {
                    formula.Add(fd.Code);
                }

                formulaList[formulaid] = formula.ToArray();
            }

            Provider["FormulaList"] = formulaList;
        }

        /// <summary>
        /// 根据审核id初始化报表列表
        /// </summary>
        /// <param name="dataAccess"></param>
        /// <param name="checkId"></param>
        private void InitFormList(FmlCheck.ICheckDataAccess dataAccess, Guid checkId)
        {
            // Does nothing for Guid.Empty. Otherwise it writes CheckCount, the number of entities
            // with errors, and FormList, the forms with errors; form id -1 and window -1,-1 cover
            // the whole check.
            if (checkId != Guid.Empty)
            {
                int entityCount = dataAccess.GetEntityCount(new EntityErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, null, -1, -1,
                    OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport));
                Provider["CheckCount"] = entityCount;

                Dictionary<int, string[]> formList
                    = dataAccess.GetErrorForm(new FmlCheck.FormErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, -1, null, -1, -1,
                        OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport));
                Provider["FormList"] = formList;
            }
        }

        /// <summary>
        /// 初始化实体树
        /// </summary>
        private void InitEntityTree()
        {
            // For a selected check, writes CheckCount, builds one tree item per entry in the
            // entity error manager, then fills the form list through InitFormList. A Guid.Empty
            // check writes nothing.
            Guid checkId = CheckId;

            if (checkId != Guid.Empty)
            {
                FmlCheck.ICheckDataAccess dataAccess = new FmlCheck.CheckDataAccessImpl(Context.Dao);

                int entityCount = dataAccess.GetEntityCount(new EntityErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, null, -1, -1,
                    OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport));
                Provider["CheckCount"] = entityCount;

                //添加实体树
                List<EntityTreeItem> entitys = new List<EntityTreeItem>();

                FmlCheck.IEntityErrorManager entityErrorManager
                    = dataAccess.GetEntityErrorInfo(new EntityErrorDetailQueryCondition(Context.Dao.DatabaseType, checkId, null, -1, -1,
                        OptionItem.IsShowErrorType, OptionItem.IsShowWarningType, OptionItem.IsShowPromptType, OptionItem.IsShowInfluReport));

                // The entity table supplies each entity's style class and is disposed after the
                // loop; FormCheckEntitys is set inside the using block.
                using (DataAccess.IEntityTable table = dataAccess.GetEntityTable(checkId, Context))
                {

                    foreach (var item in entityErrorManager.EntityErrorInfo)
                    {

                        DataAccess.IDataRow dr = table.FindByEntityKey(item.Value.EntityKey);
                        // An entity with no row in the check's entity table gets the fallback
                        // class "BBLX_9".
                        string css = dr == null ? "BBLX_9" : dr.EntityCss;

                        entitys.Add(new EntityTreeItem(item.Value.EntityKey, item.Value.EntityTitle, css));
                    }

                    Provider["FormCheckEntitys"] = entitys;
                }

                //添加报表树
                InitFormList(dataAccess, checkId);
            }
        }

        /// <summary>
        /// 初始化下拉列表
        /// </summary>
        private void InitComboBox()
        {
            // Order matters: option titles first, then the query panel lists, then
            // QueryCheckError, so the first load also runs a query with whatever IsQuery the UI
            // sent.
            List<string> optionTitles = new List<string>();

            optionTitles.Add(StaticNames.FormulaCheck.FormulaCheckKindName.Error);
            optionTitles.Add(StaticNames.FormulaCheck.FormulaCheckKindName.Warning);
            optionTitles.Add(StaticNames.FormulaCheck.FormulaCheckKindName.Hint);

            Provider["OptionTitles"] = optionTitles;

            //加载查询框中的信息
            InitQueryInfo();

            //查询结果
            QueryCheckError();
        }

        /// <summary>
        /// 查询面板初始化
        /// </summary>
        private void InitQueryInfo()
        {
            // For each task, adds a task item and fills per-task dictionaries, keyed by task id,
            // with period, data area and formula scheme items. The four collections are written to
            // Provider for the query panel.
            IList<ROL.Definitions.TaskDefine> allTaskDefines = CaltaFen.ROL.UI.Common.DataQuery.QueryCommon.GetAllTasks(Context);

            HashSet<CheckResultItem> taskItems = new HashSet<CheckResultItem>();
            Dictionary<int, HashSet<CheckResultItem>> periodItems = new Dictionary<int, HashSet<CheckResultItem>>();
            Dictionary<int, HashSet<CheckResultItem>> dataAreaItems = new Dictionary<int, HashSet<CheckResultItem>>();
            Dictionary<int, HashSet<CheckResultItem>> formulaItems = new Dictionary<int, HashSet<CheckResultItem>>();

            foreach (ROL.Definitions.TaskDefine taskDefine in allTaskDefines)
            {
                CheckResultItem item = new CheckResultItem(taskDefine.ID.ToString(), taskDefine.Title);

                // Relies on CheckResultItem equality; a task that yields an item equal to an
                // earlier one is skipped, along with its sub-lists.
                if (!taskItems.Contains(item))
                {
                    taskItems.Add(item);

                    GetPeriodInfoByTaskDefine(taskDefine, ref periodItems);
                    GetDataAreaInfoByTaskDefine(taskDefine, ref dataAreaItems);
                    GetFormulaInfoByTaskDefine(taskDefine, ref formulaItems);
                }
            }

            Provider["TaskItems"] = taskItems;
            Provider["PeriodItems"] = periodItems;
            Provider["DataAreaItems"] = dataAreaItems;
            Provider["FormulaItems"] = formulaItems;
        }

        /// <summary>
        /// 根据任务定义得到对应的公式方案信息
        /// </summary>
        /// <param name="taskDefine"></param>
        /// <param name="formulaItems"></param>
        private void GetFormulaInfoByTaskDefine(Definitions.TaskDefine taskDefine, ref Dictionary<int, HashSet<CheckResultItem>> formulaItems)
        {
            // The first call for a task id registers an empty set and then fills it with that
            // task's formula schemes; a repeated id returns at once.
            HashSet<CheckResultItem> scheme;

            if (formulaItems.TryGetValue(taskDefine.ID, out scheme))
            {
                return;
            }
            scheme = new HashSet<CheckResultItem>();
            formulaItems.Add(taskDefine.ID, scheme);

            List<Definitions.FormulaSchemeDefine> schemeDefines = Definitions.FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().GetAllFormulaSchemeDefines(taskDefine.ID).ToList();

            foreach (Definitions.FormulaSchemeDefine schemeDef in schemeDefines)
            {
                CheckResultItem item = new CheckResultItem(schemeDef.ID.ToString(), schemeDef.Title);
                if (!scheme.Contains(item))
                {
                    scheme.Add(item);
                }
            }
        }

        /// <summary>
        /// 根据任务定义得到对应的数据域
        /// </summary>
        /// <param name="taskDefine"></param>
        /// <param name="dataAreaItems"></param>
        private void GetDataAreaInfoByTaskDefine(Definitions.TaskDefine taskDefine, ref Dictionary<int, HashSet<CheckResultItem>> dataAreaItems)
        {
            // The data areas fetched are all active ones, not filtered by the task, so every task
            // entry gets its own set with the same contents.
            HashSet<CheckResultItem> dataAreas;
            if (dataAreaItems.TryGetValue(taskDefine.ID, out dataAreas))
            {
                return;
            }
            dataAreas = new HashSet<CheckResultItem>();
            dataAreaItems.Add(taskDefine.ID, dataAreas);

            IList<Definitions.DataAreaDefine> daDefines = CaltaFen.ROL.UI.Common.DataQuery.QueryCommon.GetAllActiveDataAreas(Context);

            foreach (Definitions.DataAreaDefine dataAreaDef in daDefines)
            {
                CheckResultItem item = new CheckResultItem(dataAreaDef.Code, dataAreaDef.Title);
                if (!dataAreas.Contains(item))
                {
                    dataAreas.Add(item);
                }
            }
        }

        /// <summary>
        /// 根据任务定义得到对应的时间
        /// </summary>
        /// <param name="taskDefine"></param>
        /// <param name="periodItems"></param>
        private void GetPeriodInfoByTaskDefine(Definitions.TaskDefine taskDefine, ref Dictionary<int, HashSet<CheckResultItem>> periodItems)
        {
            // Periods come from the task's period entity view as of the current time. A task with
            // no rows keeps an empty registered set.
            HashSet<CheckResultItem> periods;

            if (periodItems.TryGetValue(taskDefine.ID, out periods))
            {
                return;
            }
            periods = new HashSet<CheckResultItem>();
            periodItems.Add(taskDefine.ID, periods);

            Definitions.EntityViewDefine periodViewDefine = CaltaFen.ROL.UI.Common.DataQuery.QueryCommon.GetPeriodViewDefine(taskDefine, Context);

            DataAccess.IEntityQuery query = CaltaFen.ROL.UI.Common.DataQuery.EntityQueryManager.NewEntityQuery(Context, periodViewDefine, DateTime.Now);

            using (DataAccess.IEntityTable table = query.ExecuteReader(Context))
            {
                ICollection<DataAccess.IDataRow> allRows = table.GetAllRows();
                // OrderByDescending is deferred and only runs in the foreach, after the empty
                // check, so rows are added in descending EntityKeyData order.
                IOrderedEnumerable<DataAccess.IDataRow> orderRows = allRows.OrderByDescending(c => c.EntityKeyData);
                if (allRows.Count == 0)
                {
                    return;
                }

                foreach (DataAccess.IDataRow dataRow in orderRows)
                {

                    // The period item's key is the row's EntityKeyData and its text is the row's
                    // Title.
                    CheckResultItem item = new CheckResultItem(dataRow.EntityKeyData, dataRow.Title);
                    if (!periods.Contains(item))
                    {
                        periods.Add(item);
                    }
                }
            }
        }
        #endregion

    }
}
