/*
 * Dialog form that exports or prints the result of one check. OnLoad sets the title from the user
 * state, and Command handles the OK button by reading the chosen output type and dispatching to an
 * Excel export or to the shared text/PDF path. Parameters arrive through Domain.UserState: check
 * id, active tab index and an export-or-print flag. The selected entities, form or formula are
 * read from other controls in the Domain. Output is written under the application's Data/TmpFile
 * folder or to a PdfExportUtil path, and the outcome is passed back through provider fields: a
 * redirect script, ExportOutInfo and a two-element WarningMsg holding message then caption.
 */
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.ModelDefine.CheckCal.DataAccess;
using CaltaFen.Nep.Extensions.ExcelExport;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.DownLoad;
using System;
using System.IO;
using CaltaFen.ROL.UI2.Common;
using CaltaFen.ROL.UI2.App.MVC;
using CaltaFen.ROL.UI2.Extend;
using CaltaFen.ROL.UI2.Extend.Common;
using CaltaFen.ROL.UI2.App.Model.ModelDefine;
using CaltaFen.ROL.UI2.App.Model.ModelDefine.EntityResultForm;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class CheckResultExportProvider : WebFromProvider, ICheckResultExportProvider
    {
        /// <summary>
        /// 输出打印导出错误信息
        /// </summary>
        public string[] WarningMsg { get; set; }
        /// <summary>
        /// Result data for the page: a single "1" after a download redirect, or three strings
        /// (export flag, false, file URL) for the HTML/PDF path.
        /// </summary>
        public string[] ExportOutInfo { get; set; }
        public string ChangeTitle { get; set; }
    }

    [ModelAttribute]
    public class CheckResultExportForm : WebForm<ICheckResultExportProvider>, CaltaFen.ROL.UI.Controls.Actions.ICommand
    {
        /// <summary>
        /// Keys into Domain.UserState that the opener of this form must set: the export-or-print
        /// flag, the check id and the active result tab.
        /// </summary>
        public const string IsExport = "CheckResultExportPrint";
        public const string ExportCheckId = "ExportCheckId";
        public const string ExportTabIndex = "ExportTabIndex";
        /// <summary>
        /// Only runs on first load. A missing flag defaults the title to export; otherwise the
        /// stored value is converted with Convert.ToBoolean, so a value it cannot convert throws
        /// here.
        /// </summary>
        public override void OnLoad(System.Web.HttpContext context)
        {
            if (!IsPostBack)
            {
                object isExport = null;
                if (!Domain.UserState.TryGetValue(IsExport, out isExport))
                {
                    Provider.ChangeTitle = "导出";
                    return;
                }
                bool inputIsExport = Convert.ToBoolean(Domain.UserState[IsExport]);
                Provider.ChangeTitle = inputIsExport ? "导出" : "打印";
            }
        }
        /// <summary>
        /// Every failure, including CheckCalException from the export methods and format errors
        /// while parsing the id, is caught and shown as an error message rather than propagating.
        /// </summary>
        public override void Command()
        {
            try
            {
                string commandName = Provider.CommandName;
                switch (commandName)
                {
                    case "OnOk":
                        // Type codes: "0" goes to the HTML/PDF path, "1" to text, "2" to Excel.
                        // Any other non-empty value runs no export but still reaches the success
                        // message.
                        string exportType = ExportSelectList.GetSelectWebList(Domain);
                        if (string.IsNullOrEmpty(exportType))
                        {
                            Provider.WarningMsg = new string[] { "请选择导出类型。", "提示" };
                            return;
                        }
                        if (exportType == "0")
                        {
                            ExportPrintTxt(false);
                        }
                        else if (exportType == "1")
                        {
                            ExportPrintTxt(true);
                        }
                        else if (exportType == "2")
                        {
                            ExportExcel();
                        }
                        Provider.WarningMsg = new string[] { "操作成功", "提示" };
                        break;
                }

            }
            catch (Exception ex)
            {
                Provider.WarningMsg = new string[] { ex.Message, "错误" };
            }
        }

        /// <summary>
        /// Excel export only needs the check id; tab, selection and the export/print flag are not
        /// read here.
        /// </summary>
        private void ExportExcel()
        {
            object checkId = null;
            if (!Domain.UserState.TryGetValue(ExportCheckId, out checkId))
            {
                throw new CheckCalException("没有传入checkId");
            }
            // The id is parsed from its string form, so a value that is not a Guid throws a
            // FormatException, which Command reports.
            Guid checkIdValue = new Guid(checkId.ToString());
            if (checkIdValue == Guid.Empty)
            {
                throw new CheckCalException("没有任何审核信息！");
            }
            CheckResultExportExcel excelExport = new CheckResultExportExcel(Context.Dao, checkIdValue);
            string directory = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            directory = System.IO.Path.Combine(directory, "TmpFile");
            excelExport.CreateExcel(directory, Context);
            // The file is saved under its generated FileName but offered for download with a fixed
            // display name plus the exporter's suffix.
            DownloadUrlInfo downLoadInfo = new DownloadUrlInfo(Path.Combine(directory, excelExport.FileName), "审核结果" + excelExport.Suffix);
            // The download starts in the browser through a script that redirects window.location
            // after the postback completes.
            Domain.AfterScript = string.Format("window.location='{0}';", ResolveUrl(DownLoadConst.GetDownLoadUrl(downLoadInfo, System.Web.HttpContext.Current)));
            Provider.ExportOutInfo = new string[] { "1" };
        }

        /// <summary>
        /// isTxt selects plain text written to a .txt download; otherwise PDF-styled HTML is
        /// written for PdfExportUtil. All three user-state values are required, and text is allowed
        /// only when the flag says export, not print.
        /// </summary>
        private void ExportPrintTxt(bool isTxt)
        {
            ICheckResultExport checkResultExport = null;
            if (isTxt)
            {
                checkResultExport = new CheckResultTxtExport(Context);
            }
            else
            {
                checkResultExport = new CheckResultExport(Context, ErrorStyleEnum.PDF);
            }
            #region 获取基本信息
            object checkId = null;
            if (!Domain.UserState.TryGetValue(ExportCheckId, out checkId))
            {
                throw new CheckCalException("没有传入checkId");
            }
            object tabIndex = null;
            if (!Domain.UserState.TryGetValue(ExportTabIndex, out tabIndex))
            {
                throw new CheckCalException("没有传入TabIndex");
            }
            object isExport = null;
            if (!Domain.UserState.TryGetValue(IsExport, out isExport))
            {
                throw new CheckCalException("没有传入ExportPrintType");
            }

            #endregion
            Guid checkIdValue = new Guid(checkId.ToString());
            if (checkIdValue == Guid.Empty)
            {
                throw new CheckCalException("没有任何审核信息！");
            }
            // Tab 0 is statistics, 1 is the entity view and 2 is the form/formula tree; any other
            // index leaves outHtml null.
            int tabIndexInt = Convert.ToInt32(tabIndex);
            bool isExportBool = Convert.ToBoolean(isExport);

            if (isTxt && !isExportBool)
            {
                throw new CheckCalException("请导出txt文件！");
            }

            string outHtml = null;
            switch (tabIndexInt)
            {
                case 0:
                    ICheckBaseInfo checkBaseInfo = null;
                    outHtml = checkResultExport.GetDivHtmlStatisticInfoByCheckId(checkIdValue, out checkBaseInfo);
                    CheckResultExportLog.WriteStaticOutInfo(checkBaseInfo, Context, isExportBool, isTxt);

                    break;
                case 1:
                    IEntityErrorManager entityErrorManager = null;
                    // Assumes the Domain holds controls under these names with these types; the
                    // cast throws if they are absent or of another type.
                    string[] entityKey = ((EntitySelectList)Domain["EntitySelectList"]).GetEntityKeys();
                    bool isAllEntitys = ((EntityResultFormModel)Domain["EntityResultForm"]).Provider.cbShowAllEntity;

                    ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(Context.Dao);
                    ICheckBaseInfo checkBaseInfoEntity = checkDataAccess.ReadCheckBaseInfo(checkIdValue);

                    // A null key list or the "show all entities" check box both lead to the
                    // full-check path without statistics, and the log is told it covered all
                    // entities.
                    if (entityKey != null && !isAllEntitys)
                    {
                        outHtml = checkResultExport.GetDivHtmlEntityInfo(checkIdValue, entityKey, out entityErrorManager);
                        CheckResultExportLog.WriteEntityOutInfo(entityErrorManager, checkBaseInfoEntity, Context, false, isExportBool, isTxt);
                    }
                    else
                    {
                        outHtml = checkResultExport.GetDivHtmlByCheckId(checkIdValue, false);
                        CheckResultExportLog.WriteEntityOutInfo(null, checkBaseInfoEntity, Context, true, isExportBool, isTxt);
                    }
                    break;
                case 2:
                    int formId = ((CheckFormulaTree)Domain["CheckResultTree"]).GetSelectFormId();
                    int fmlId = ((CheckFormulaTree)Domain["CheckResultTree"]).GetSelectFmlId();
                    CheckDataAccessImpl checkDataAccessForm = new CheckDataAccessImpl(Context.Dao);
                    ICheckBaseInfo checkBaseInfoForm = checkDataAccessForm.ReadCheckBaseInfo(checkIdValue);
                    // -2 skips a branch: a form id other than -2 wins even if a formula is also
                    // selected, then the formula id, and only when both are -2 is the whole check
                    // exported.
                    if (formId != -2)
                    {
                        outHtml = checkResultExport.GetDivHtmlFormInfo(checkIdValue, formId);
                        CheckResultExportLog.WriteFormsOutInfo(formId, checkBaseInfoForm, Context, false, isExportBool, isTxt);
                    }
                    else if (fmlId != -2)
                    {
                        outHtml = checkResultExport.GetDivHtmlFormulaInfo(checkIdValue, fmlId);
                        CheckResultExportLog.WriteFormulaOutInfo(fmlId, checkBaseInfoForm, Context, false, isExportBool, isTxt);
                    }
                    else
                    {
                        outHtml = checkResultExport.GetDivHtmlByCheckId(checkIdValue, false);
                        // formId is -2 here, but with isAllFormIds true the log does not use it.
                        CheckResultExportLog.WriteFormsOutInfo(formId, checkBaseInfoForm, Context, true, isExportBool, isTxt);
                    }
                    break;
                default:
                    break;
            }
            if (isTxt)
            {
                // A new Guid in the file name keeps concurrent exports from overwriting each other
                // in the shared TmpFile folder.
                string outPutUrl = "CheckResult" + Guid.NewGuid().ToString() + ".txt";
                string directory = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
                directory = System.IO.Path.Combine(directory, "TmpFile");
                string outPutAbsUrl = System.IO.Path.Combine(directory, outPutUrl);
                System.IO.File.WriteAllText(outPutAbsUrl, outHtml); ;
                DownloadUrlInfo downLoadInfo = new DownloadUrlInfo(outPutAbsUrl, "审核结果.txt");
                Domain.AfterScript = string.Format("window.location='{0}';", ResolveUrl(DownLoadConst.GetDownLoadUrl(downLoadInfo, System.Web.HttpContext.Current)));
                Provider.ExportOutInfo = new string[] { "1" };
            }
            else
            {
                // Element 0 is the export flag as "True"/"False", element 1 is always "False", and
                // element 2 is the resolved URL for the file written below.
                string[] output = new string[3];
                output[0] = isExportBool.ToString();
                output[1] = false.ToString();
                Guid id = Guid.NewGuid();
                string path = PdfExportUtil.GetFilePath(id);
                // The using block closes the writer before the URL is handed back, so the whole
                // content has been flushed by the time the page can request it.
                using (StreamWriter writer = new StreamWriter(path))
                {
                    writer.Write(outHtml);
                }
                output[2] = ResolveUrl(PdfExportUtil.GetUrlStr(id));
                Provider.ExportOutInfo = output;
            }
        }
    }
}
