/*
 * Imports last month's Excel workbooks into task forms. The files come either from an FTP listing,
 * downloaded into MyPath, or from the ImportExcelPlanTask folder of FileManage. Each file name,
 * minus its trailing ten characters, must match exactly one entity row caption that the user is
 * allowed to see. Each worksheet of that file is matched to a form by code or title, checked for
 * write permission in last month's period, and wrapped in an ExcelFormDataProvider. All providers
 * of one file are saved in a single SaveFormDataBAT batch. Errors and success lines collect in two
 * static lists, which each Import call clears first and then returns.
 */
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.Nep;
using CaltaFen.ROL.StaticNames;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using com.miletra.period;
using com.miletra.expression.common;
using CaltaFen.JavaLib.Util;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.PlanTask
{
    public static class ImportExcelManager
    {
        /// <summary>
        /// Shared by every caller in the process. Each Import empties these lists, and the returned
        /// dictionaries hold these same list objects, so a result read after a later Import call
        /// shows that later call's messages.
        /// </summary>
        private static List<string> _errors = new List<string>();
        private static List<string> _infos = new List<string>();
        /// <summary>
        /// Backing value for MyPath; the getter recomputes and overwrites it on every read.
        /// </summary>
        private static string _MyPath;
        private static void AppendError(string error)
        {
            _errors.Add(error);
        }
        private static void AppendInfo(string info)
        {
            _infos.Add(info);
        }

        /// <summary>
        /// Empties the lists in place rather than replacing them, so they stay the same objects
        /// that the returned dictionaries point to.
        /// </summary>
        private static void ClearInfo()
        {
            if (_errors != null && _errors.Count > 0)
            {
                _errors.Clear();
            }
            if (_infos != null && _infos.Count > 0)
            {
                _infos.Clear();
            }
        }

        /// <summary>
        /// Download folder Data\ImportFromExcel\ImportExcelPlanTask\. It sits under the web
        /// application's physical root while a request is running, and under the AppDomain base
        /// directory otherwise. The directory is created if it is missing, so Download can write
        /// into it.
        /// </summary>
        private static string MyPath
        {
            get
            {
                if (HttpContext.Current != null)
                {
                    var basepath = System.Web.HttpContext.Current.Request.PhysicalApplicationPath;
                    if (basepath != null) _MyPath = Path.Combine(basepath, @"Data\ImportFromExcel\ImportExcelPlanTask\");
                }
                else
                {
                    var basepath = AppDomain.CurrentDomain.BaseDirectory;
                    if (basepath != null) _MyPath = Path.Combine(basepath, @"Data\ImportFromExcel\ImportExcelPlanTask\");
                }

                if (!System.IO.Directory.Exists(_MyPath))
                {
                    System.IO.Directory.CreateDirectory(_MyPath);
                }
                return _MyPath;
            }
        }

        /// <summary>
        /// Returns an empty list when ftpInfo is null. Otherwise it lists the FTP directory, keeps
        /// the names that pass IsPlainFileName and Pick, downloads each one into MyPath, and
        /// returns exactly those names.
        /// </summary>
        public static List<string> DownloadExcel(FtpInfo ftpInfo)
        {
            List<string> filelist = new List<string>();
            if (ftpInfo == null) return filelist;
            FtpWeb fw = new FtpWeb(ftpInfo.Ip, ftpInfo.Path, ftpInfo.UserId, ftpInfo.PassWord);

            // Listing entries that contain directory separators or other invalid file-name
            // characters, or that are "." or "..", are dropped before any download call.
            filelist = fw.GetFileList().Where(IsPlainFileName).ToList();
            filelist = Pick(filelist);
            foreach (var file in filelist)
            {
                fw.Download(MyPath, file);
            }
            return filelist;
        }

        /// <summary>
        /// Accepts a non-empty name that contains none of the platform's invalid file-name
        /// characters, which include '/', and that is not "." or "..". For example, "sub/a.xls" is
        /// rejected.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name != "." && name != "..";
        }

        /// <summary>
        /// Keeps names whose last dot-separated part is exactly "xls" (case-sensitive) and whose
        /// six characters just before ".xls" spell last month as yyyyMM. For a 15-character name,
        /// Length - 10 = 5, so the characters from index 5 to 10 are compared. The length check of
        /// at least 10 keeps Substring in range.
        /// </summary>
        private static List<string> Pick(List<string> files)
        {
            List<string> result = new List<string>();
            // Last month as six characters, year then month, compared as text.
            var lastMonth = DateTime.Now.AddMonths(-1).ToString("yyyyMM");
            foreach (var file in files)
            {
                string[] tmp = file.Split('.');
                string extention = tmp[tmp.Length - 1];
                if (extention.Equals("xls") && file.Length >= 10 && lastMonth.Equals(file.Substring(file.Length - 10, 6)))
                {
                    result.Add(file);
                }
            }
            return result;
        }



        /// <summary>
        /// Imports the given names for last month's period, opening them from the FileManage folder
        /// rather than MyPath. This overload doesn't run Pick, so every name is taken to end in
        /// yyyyMM.xls; a name shorter than ten characters makes Substring throw.
        /// </summary>
        public static Dictionary<string, List<string>> Import(ImportExcelPara importExcelPara, List<string> Flist)
        {
            int TaskId = importExcelPara.TaskId;
            bool AppendMode = importExcelPara.AppendMode;
            string DataAreaCode = importExcelPara.DataAreaCode;
            // Rows are loaded as keys and captions only, and limited by the user's authority. A
            // unit the user may not see is therefore reported as not existing.
            var ctx = AppUtils.CurrentContext;
            IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var importManage = new FileManage("ImportExcelPlanTask");
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(ctx);
            query.LoadMode = EntityLoadMode.KeyAndCaption;
            query.FilterRowByAuthority = true;
            query.EntityView = DataInputCommon.GetEntityViewDefine(TaskId, ctx);
            IEntityTable tableAll = query.ExecuteReader(ctx);
            var allRows = tableAll.GetAllRows();
            // One instance is reused for every file; each file parses its select info into it and
            // then works on a clone.
            NameValueSet td = new NameValueSet();
            //时刻
            var dayStamp = DateTime.Now.AddMonths(-1);
            int month = dayStamp.Month;
            // In January, last month is 12, so the year drops by one; in every other month it
            // stays the current year.
            var year = month != 12 ? DateTime.Now.Year : DateTime.Now.AddYears(-1).Year;
            // One period covers the whole call and is used by the authority helper, the select
            // info and every provider alike.
            string period = new PeriodWrapper(year, 4, month).ToString();

            FormAuthorityHelper faHelper = new FormAuthorityHelper(TaskId, period, DataAreaCode, ctx);
            // Cleared before the loop, so only this call's messages are returned.
            ClearInfo();
            foreach (var fileName in Flist)
            {
                var ffdps = new List<IFormDataProvider>();
                // Unit caption is the name without its trailing yyyyMM.xls; for example, a
                // 15-character name leaves its first 5 characters.
                string fname = fileName.Substring(0, fileName.Length - 10);
                List<string> selectInfoStr = new List<string>();
                IDataRow dr1 = null;
                // Scans all rows so that duplicates get counted. dr1 ends up holding the last
                // match and is used only when there is exactly one.
                foreach (var datarow in allRows)
                {
                    if (!Equals(datarow.RowCaption, null) && datarow.RowCaption.Equals(fname))
                    {
                        selectInfoStr.Add(datarow.EntitySelectInfo);
                        dr1 = datarow;
                    }
                }

                if (selectInfoStr.Count > 1)
                {
                    AppendError("文件【" + fileName + "】有多个名为【" + fname + "】的单位与之对应！");
                    continue;
                }
                else if (selectInfoStr.Count == 0)
                {
                    AppendError("文件【" + fileName + "】对应的单位【" + fname + "】不存在！");
                    continue;
                }
                else
                {
                    td.ParseString(selectInfoStr[0]);
                    // The period is written only into the clone, under the 时期 key.
                    var tdNew = td.Clone1();
                    tdNew["时期"] = period;
                    StringBuilder sbFormCodesNames = new StringBuilder();
                    // Opened as HSSF, which reads the binary .xls format.
                    HSSFWorkbook workbook = new HSSFWorkbook(new FileStream(Path.Combine(importManage.FullFolderPath, fileName), FileMode.Open, FileAccess.Read));
                    for (int i = 0; i < workbook.NumberOfSheets; i++)
                    {
                        string sheetName = workbook.GetSheetName(i);
                        var sheet = workbook.GetSheetAt(i);
                        // The sheet name is split on single spaces. Two parts mean "code title"
                        // and the form is looked up by the code. One part is compared with each
                        // form's Title. Any other count leaves form null, and the sheet is
                        // reported and skipped.
                        string[] ab = sheetName.Split(' ');
                        FormDefine form = null;
                        //如果sheetname为表单codeTitle
                        if (ab.Length == 2)
                        {//按code查询表单和指标
                            form = runTimeViewController.QueryFormByCodeInTask(TaskId, ab[0]);

                        }
                        //sheetName为表单Title
                        else if (ab.Length == 1)
                        {
                            IList<FormDefine> forms = new List<FormDefine>();
                            forms = runTimeViewController.QueryAllFormDefinesByTask(TaskId);
                            foreach (var f in forms)
                            {
                                // Takes the first form whose title matches exactly.
                                if (f.Title.Equals(ab[0]))
                                {
                                    form = f;
                                    break;
                                }
                            }
                        }
                        if (form == null)
                        {
                            AppendError(string.Format("文件【{0}】页签【{1}】找不到对应表单", fileName, sheetName));
                            continue;
                        }
                        // Checked per form for this unit and period. A denied sheet is skipped,
                        // while the other sheets of the same file can still import.
                        var hasAuth = faHelper.IsFormCanWrite(dr1.EntityKeyData, form.ID);
                        if (!hasAuth)
                        {
                            // Uses the helper's own message when it has one; otherwise a default
                            // message built with StaticName.Upload.
                            AppendError("单位【" + dr1.RowCaption + "】时期【" + period + "】表单【" + form.Code + "，" + form.Title + "】" + (hasAuth.Message ?? ("没有权限或者已经" + StaticName.Upload)) + "，不允许修改!");
                            continue;
                        }
                        // Nothing is saved yet; the providers only collect the sheet, form, unit
                        // key and cloned select info until the batch runs.
                        ffdps.Add(new ExcelFormDataProvider(TaskId, period, DataAreaCode, dr1.EntityKeyData, tdNew, form, sheet, ctx, fileName));
                        sbFormCodesNames.Append(form.Code).Append(":").Append(form.Title).Append(" ");

                    }
                    // If every sheet of a file was rejected, nothing is saved and no success line
                    // is added; the errors were already recorded.
                    if (ffdps.Count <= 0) continue;
                    // All forms of one file are saved in a single batch using the caller's append
                    // mode. A failure adds one error message for the whole batch; success adds one
                    // line listing every form as code:title.
                    var saveformdataBat = new SaveFormDataBAT(ctx);

                    saveformdataBat.FormDataProviders = ffdps;
                    saveformdataBat.IsAppendMode = AppendMode;
                    saveformdataBat.ExecuteAll();
                    if (saveformdataBat.HasError)
                    {
                        AppendError(saveformdataBat.ErrorMessage);
                    }
                    else
                    {
                        AppendInfo(string.Format("单位【" + dr1.RowCaption + "】时期【" + period + "】表单【" + sbFormCodesNames + "】导入成功!\n"));
                    }
                }

            }
            // Both keys are always present on this path, and their values are the static lists
            // themselves.
            var returnMessage = new Dictionary<string, List<string>>
            {
              {"error",_errors},
              {"info",_infos}
            };

            return returnMessage;
        }

        /// <summary>
        /// Does the same per-file import as the other overload, but takes the names from the
        /// FileManage folder and filters them through Pick. When the folder is empty or holds no
        /// file from last month, the result has only an "info" key and no "error" key.
        /// </summary>
        public static Dictionary<string, List<string>> Import(ImportExcelPara importExcelPara)
        {
            Dictionary<string, List<string>> returnMessage = new Dictionary<string, List<string>>();

            int TaskId = importExcelPara.TaskId;
            IContext ctx = AppUtils.CurrentContext;
            bool AppendMode = importExcelPara.AppendMode;
            string DataAreaCode = importExcelPara.DataAreaCode;
            IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var importManage = new FileManage("ImportExcelPlanTask");
            string[] imfs = importManage.GetFiles();
            ClearInfo();
            if (imfs == null || imfs.Length == 0)
            {
                AppendInfo("没有找到Excel文件！");
                returnMessage.Add("info", _infos);
                return returnMessage;
            }
            // Copied into a list because Pick takes a List<string>.
            List<string> package = new List<string>();
            NameValueSet td = new NameValueSet();

            //时刻
            var dayStamp = DateTime.Now.AddMonths(-1);
            int month = dayStamp.Month;
            var year = month != 12 ? DateTime.Now.Year : DateTime.Now.AddYears(-1).Year;
            string period = new PeriodWrapper(year, 4, month).ToString();

            FormAuthorityHelper faHelper = new FormAuthorityHelper(TaskId, period, DataAreaCode, ctx);

            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(ctx);
            query.LoadMode = EntityLoadMode.KeyAndCaption;
            query.FilterRowByAuthority = true;
            query.EntityView = DataInputCommon.GetEntityViewDefine(TaskId, ctx);
            IEntityTable tableAll = query.ExecuteReader(ctx);
            var allRows = tableAll.GetAllRows();
            foreach (var f in imfs)
            {
                package.Add(f);
            }
            //筛选上月的文件
            package = Pick(package);
            if (package.Count == 0)
            {
                AppendInfo("没有找到要导入的Excel文件！");
                returnMessage.Add("info", _infos);
                return returnMessage;
            }

            foreach (var fileName in package)
            {
                var ffdps = new List<IFormDataProvider>();
                // Safe for Substring because Pick only keeps names of ten characters or more.
                string fname = fileName.Substring(0, fileName.Length - 10);
                List<string> selectInfoStr = new List<string>();
                IDataRow dr1 = null;
                foreach (var datarow in allRows)
                {
                    if (!Equals(datarow.RowCaption, null) && datarow.RowCaption.Equals(fname))
                    {
                        selectInfoStr.Add(datarow.EntitySelectInfo);
                        dr1 = datarow;
                    }
                }

                if (selectInfoStr.Count > 1)
                {
                    AppendError("文件【" + fileName + "】有多个名为【" + fname + "】的单位与之对应！");
                    continue;
                }
                else if (selectInfoStr.Count == 0)
                {
                    AppendError("文件【" + fileName + "】对应的单位【" + fname + "】不存在！");
                    continue;
                }
                else
                {
                    td.ParseString(selectInfoStr[0]);
                    var tdNew = td.Clone1();
                    tdNew["时期"] = period;
                    StringBuilder sbFormCodesNames = new StringBuilder();
                    HSSFWorkbook workbook = new HSSFWorkbook(new FileStream(Path.Combine(importManage.FullFolderPath, fileName), FileMode.Open, FileAccess.Read));
                    for (int i = 0; i < workbook.NumberOfSheets; i++)
                    {
                        string sheetName = workbook.GetSheetName(i);
                        var sheet = workbook.GetSheetAt(i);
                        string[] ab = sheetName.Split(' ');
                        FormDefine form = null;
                        //如果sheetname为表单codeTitle
                        if (ab.Length == 2)
                        {//按code查询表单和指标
                            form = runTimeViewController.QueryFormByCodeInTask(TaskId, ab[0]);

                        }
                        //sheetName为表单Title
                        else if (ab.Length == 1)
                        {
                            IList<FormDefine> forms = new List<FormDefine>();
                            forms = runTimeViewController.QueryAllFormDefinesByTask(TaskId);
                            foreach (var f in forms)
                            {
                                if (f.Title.Equals(ab[0]))
                                {
                                    form = f;
                                    break;
                                }
                            }
                        }
                        if (form == null)
                        {
                            AppendError(string.Format("文件【{0}】页签【{1}】找不到对应表单", fileName, sheetName));
                            continue;
                        }
                        var hasAuth = faHelper.IsFormCanWrite(dr1.EntityKeyData, form.ID);
                        if (!hasAuth)
                        {
                            AppendError("单位【" + dr1.RowCaption + "】时期【" + period + "】表单【" + form.Code + "，" + form.Title + "】" + (hasAuth.Message ?? ("没有权限或者已经" + StaticName.Upload)) + "，不允许修改!");
                            continue;
                        }
                        ffdps.Add(new ExcelFormDataProvider(TaskId, period, DataAreaCode, dr1.EntityKeyData, tdNew, form, sheet, ctx, fileName));
                        sbFormCodesNames.Append(form.Code).Append(":").Append(form.Title).Append(" ");
                    }
                    if (ffdps.Count <= 0) continue;
                    var saveformdataBat = new SaveFormDataBAT(ctx);

                    saveformdataBat.FormDataProviders = ffdps;
                    saveformdataBat.IsAppendMode = AppendMode;
                    saveformdataBat.ExecuteAll();

                    if (saveformdataBat.HasError)
                    {
                        AppendError(saveformdataBat.ErrorMessage);
                    }
                    else
                    {
                        AppendInfo(string.Format("单位【" + dr1.RowCaption + "】时期【" + period + "】表单【" + sbFormCodesNames + "】导入成功!\n"));
                    }

                }
            }
            returnMessage.Add("error", _errors);
            returnMessage.Add("info", _infos);
            return returnMessage;
        }
      
    }
}
