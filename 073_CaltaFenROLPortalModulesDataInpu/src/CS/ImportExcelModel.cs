/*
 * Imports an uploaded Excel workbook into one form for one entity and period. Submit validates the
 * provider fields, rebuilds the upload from cached bytes, looks up the entity with authority
 * filtering, checks that the form may be written, takes the first sheet whose name matches the
 * form, and saves it through SaveFormDataBAT with the requested append mode. Messages are gathered
 * in two builders and turned into the "AlertMsg" text, which is also written to the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using com.miletra.expression.common;
using CaltaFen.Framework.Cache;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.Workflow.Report.Workflow;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS
{
    public class ImportExcelModel : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                //导入界面_提交
                case "Submit":
                    Submit();
                    break;
            }
        }
        /// <summary>
        /// Collected during one Submit; ClearInfo replaces both before the import runs, and a
        /// non-empty info builder wins over errors when the final message is built.
        /// </summary>
        private StringBuilder _errors = new StringBuilder();
        private StringBuilder _infos = new StringBuilder();
        /// <summary>
        /// 执行导入
        /// </summary>
        private void Submit()
        {
            int taskId = 0;
            int formId = 0;
            bool isAdd = false;
            // Any missing, empty or unparseable field stops the import with a single failure
            // alert; the TryParse calls fill taskId, formId and isAdd.
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out taskId)
                || Provider["Period"] == null || string.IsNullOrEmpty(Provider["Period"].ToString())
                || Provider["FormId"] == null || !int.TryParse(Provider["FormId"].ToString(), out formId)
                || Provider["EntityKeyData"] == null || string.IsNullOrEmpty(Provider["EntityKeyData"].ToString())
                || Provider["FileGuid"] == null || string.IsNullOrEmpty(Provider["FileGuid"].ToString())
                || Provider["FileName"] == null || string.IsNullOrEmpty(Provider["FileName"].ToString())
                || Provider["IsAppend"] == null || !bool.TryParse(Provider["IsAppend"].ToString(), out isAdd)
                )
            {
                Provider["AlertMsg"] = "导入失败，获取任务信息失败";
                return;
            }

            //单位
            string entityKey = Provider["EntityKeyData"].ToString();
            string dataAreaCode = Provider["AreaCode"].ToString();
            string period = Provider["Period"].ToString();

            string fileGuid = Provider["FileGuid"].ToString();
            string fileName = Provider["FileName"].ToString();

            FormDataIO.ImportFromExcel.FileManage fileManager = new FileManage();
            // The cache holds the uploaded bytes under FileGuid as a List<byte>; when nothing is
            // cached no file is added to the file manager.
            object cacheInfo = CacheMgr.Get(fileGuid);
            List<byte> bytes = (List<byte>)cacheInfo;
            if (bytes != null)
            {
                // The stream is disposed as soon as AddFile returns.
                using (MemoryStream stream = new MemoryStream(bytes.ToArray()))
                {
                    fileManager.AddFile(fileName, stream);
                }
            }

            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(Context);
            query.LoadMode = EntityLoadMode.MinimumColumn;
            // Rows are filtered by authority, so an entity this query does not return ends the
            // import with the unit-info alert.
            query.FilterRowByAuthority = true;
            query.EntityView = DataInputCommon.GetEntityViewDefine(taskId, Context);
            IDataRow d = null;
            {
                string entitySelectInfo = "";
                using (IEntityTable table = query.ExecuteReader(Context))
                {
                    d = table.FindByEntityKey(entityKey);
                    if (d != null) entitySelectInfo = d.EntitySelectInfo;
                }
                // Both a missing entity row and an empty EntitySelectInfo abort before any file is
                // read.
                if (string.IsNullOrEmpty(entitySelectInfo) || d == null)
                {
                    this.Provider["AlertMsg"] = "导入失败，获取单位信息失败";
                    return;
                }

                NameValueSet nvSet = new NameValueSet();
                nvSet.ParseString(entitySelectInfo);
                // The parsed entity keys are cloned and extended with the period under the
                // dimension name from GetEntityDimName with true; this set is what each
                // ExcelFormDataProvider receives.
                NameValueSet nvSetWithPeriod = nvSet.Clone1();

                string periodName = DataInputCommon.GetEntityDimName(Context, taskId, true);

                nvSetWithPeriod[periodName] = period;
                List<IFormDataProvider> formDataProviders = new List<IFormDataProvider>();
                StringBuilder sbFormJoin = new StringBuilder();
                string sheetName = "";
                string[] files = fileManager.GetFiles();

                bool isHasSheet = false;
                //先清空信息
                ClearInfo();

                //获取报表工作信息
                IRunTimeViewController rtvCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                FormDefine fReport = rtvCtrl.QueryFormById(formId);

                FormAuthorityHelper formAuthHelper = new FormAuthorityHelper(taskId, period, dataAreaCode, Context);
                // A form the entity may not write yields one error naming the entity, period, form
                // code and title, with the helper's message or a default text; no file is opened
                // in that case.
                BoolResult success = formAuthHelper.IsFormCanWrite(d.EntityKeyData, fReport.ID);
                if (!success)
                {
                    AppendError(string.Format("单位【{0}】时期【{1}】表单【{2}:{3}】{4}，不允许修改!", d.RowCaption, period, fReport.Code, fReport.Title, success.Message ?? ("没有权限或者已经" + StaticName.Upload)));
                }
                else
                {
                    foreach (string fileName1 in files)
                    {
                        IWorkbook workBook;
                        // Each file is read as an HSSF workbook, NPOI's reader for the binary .xls
                        // format.
                        workBook = new HSSFWorkbook(new FileStream(Path.Combine(fileManager.FullFolderPath, fileName1), FileMode.Open, FileAccess.Read));
                        for (int i = 0; i < workBook.NumberOfSheets; i++)
                        {
                            sheetName = workBook.GetSheetName(i);
                            ISheet sheet = workBook.GetSheetAt(i);
                            // Sheet matching: when the first space-separated word equals the form
                            // code, the whole name must be "Code Title"; otherwise it must equal
                            // the title. Example with code "F01" and title "Sales": "F01 Sales"
                            // and "Sales" match, "F01" and "F01 Other" do not.
                            string[] tNameSplit = sheetName.Split(' ');

                            //如果 Sheet名与 表名、表编码相同，则认为Sheet对应到表
                            if (tNameSplit[0] == fReport.Code)
                            {
                                if (sheetName != (fReport.Code + " " + fReport.Title))
                                {
                                    continue;
                                }
                            }
                            else if (sheetName != fReport.Title)
                            {
                                continue;
                            }
                            isHasSheet = true;
                            formDataProviders.Add(
                                new ExcelFormDataProvider(taskId, period, dataAreaCode, d.EntityKeyData, nvSetWithPeriod,
                                   fReport, sheet, Context, fileName1));
                            sbFormJoin.Append(fReport.Code + ":" + fReport.Title).Append(" ");
                            // Only the first matching sheet of a workbook is used, and sheetName
                            // keeps its name for the success message.
                            break;
                        }
                        // The save runs for the first workbook with a match and then stops, so
                        // later files are never opened and at most one sheet is imported per call.
                        if (isHasSheet)
                        {
                            SaveFormDataBAT sfd = new SaveFormDataBAT(this.Context);
                            sfd.FormDataProviders = formDataProviders;
                            // IsAppend from the provider chooses the save mode.
                            sfd.IsAppendMode = isAdd;
                            sfd.ExecuteAll();
                            if (sfd.HasError)
                            {
                                AppendError(sfd.ErrorMessage);
                            }
                            else
                            {
                                AppendInfo("单位【" + d.RowCaption + "】时期【" + period + "】表单【" + sbFormJoin + "】");
                            }
                            break;
                        }
                    }
                    // No matching sheet in any file gives the sheet-name error.
                    if (!isHasSheet)
                    {
                        AppendError("请确保Excel文件页签名与当前表名一致！");
                    }
                }
                StringBuilder sb = new StringBuilder();
                // Success text names the imported sheet; with neither info nor errors the alert
                // becomes an empty string.
                if (_infos != null && _infos.Length > 0)
                {
                    sb.Append("[" + sheetName + "]页签导入成功！");
                    WriteLog("导入成功：" + _infos);
                }
                else if (_errors != null && _errors.Length > 0)
                {
                    sb.Append("导入未完成：\n").Append(_errors);
                    WriteLog("导入未完成：" + _errors);
                }
                this.Provider["AlertMsg"] = sb.ToString();
            }
        }
        /// <summary>
        /// Log entries are written outside the transaction under the current user's id.
        /// </summary>
        private void WriteLog(string info)
        {
            this.Context.LogOutsideTransaction(
                LogUtils.NewLogInfo(LogKind.Undefined, "在线客户端_数据录入_Excel导入",
                info, CaltaFen.Nep.Context.GetRolContext(Context).UserID, "数据录入"));
        }
        private void AppendError(string error)
        {
            _errors.Append(error);
        }
        private void AppendInfo(string info)
        {
            _infos.Append(info);
        }
        private void ClearInfo()
        {
            _errors = new StringBuilder();
            _infos = new StringBuilder();
        }
    }
}
