/*
 * Lets a user upload one Excel workbook and import one of its sheets into the current data-entry
 * form for a given unit and period. Page_Load copies query-string values into the control's
 * options, and the provider interface reads them back on the client through script getters. The
 * form model checks the form, stores the upload in a managed folder through UploadFile, then
 * Import matches a sheet to the form by name and saves it through SaveFormDataBAT. When no sheet
 * matches, the client is asked to pick one; the pick comes back as a MsgTabSelect message, which
 * sets Specific and SelectedTab and runs Import again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormDataIO;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;
using CaltaFen.ROL.Portal.Modules.DataInput.Plugin.MSG;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Workflow.Report.Workflow;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Portal.API;
using HttpUtility = System.Web.HttpUtility;
using System.Linq;
using CaltaFen.ROL.Profile;
using ExcelImport = CaltaFen.ROL.FormDataIO.ImportFromExcel;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.Import
{
    /// <summary>
    /// Binds this module to the import form model and the file upload model, so both handle
    /// requests for its page.
    /// </summary>
    [UsingModels(typeof(DataInuptImportFormModel), typeof(FileUploadModel))]
    public class DataInuptImport : Module
    {
        protected WebFormControl DataInputImport;
        protected WebFileUploadControl WebFileUploadControl1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing or empty query value is stored as an empty string. Each option key matches
            // a ModelScriptGetter on IDataInuptImportProvider, which is how the model later reads
            // these values.
            DataInputImport.Options.Add("DataInputImport_TaskId", string.IsNullOrEmpty(this.Request.QueryString["TaskId"]) ? "" : this.Request.QueryString["TaskId"]);
            DataInputImport.Options.Add("DataInputImport_Period", string.IsNullOrEmpty(this.Request.QueryString["Period"]) ? "" : this.Request.QueryString["Period"]);
            DataInputImport.Options.Add("DataInputImport_AreaCode", string.IsNullOrEmpty(this.Request.QueryString["AreaCode"]) ? "" : this.Request.QueryString["AreaCode"]);
            DataInputImport.Options.Add("DataInputImport_DefaultEntity", string.IsNullOrEmpty(this.Request.QueryString["DefaultEntity"]) ? "" : this.Request.QueryString["DefaultEntity"]);
            DataInputImport.Options.Add("CurrentFormCode", string.IsNullOrEmpty(this.Request.QueryString["CurrentFormCode"]) ? "" : this.Request.QueryString["CurrentFormCode"]);
        }

        /// <summary>
        /// 客户端接口
        /// </summary>
        public class DataInuptImportProvider : WebFromProvider, IDataInuptImportProvider
        {
            /// <summary>
            /// Server-side state exchanged with the client script. Each property implements the
            /// member of the same name on IDataInuptImportProvider, so renaming one side breaks the
            /// binding.
            /// </summary>
            public string AlertMessage { get; set; }
            public string FolderName { get; set; }
            public string DataInputImportTaskId { get; set; }
            public string DataInputImportPeriod { get; set; }
            public string DataInputImportAreaCode { get; set; }
            public string DataInputImportDefaultEntity { get; set; }
            public string CurrentFormCode { get; set; }
            /// <summary>
            /// Passed straight to SaveFormDataBAT.IsAppendMode when the sheet is saved.
            /// </summary>
            public bool AppendMode { get; set; }

            public string Entity { get; set; }

            public string Form { get; set; }

            /// <summary>
            /// Holds "Y" or "N". UploadFile sets "N" when the file is empty, has timed out or is
            /// not xls/xlsx, and Import then stops at once and only hides the loading bar.
            /// </summary>
            public string CanImport { get; set; }

            /// <summary>
            /// True for fixed forms. The client setter script shows or hides the append-mode option
            /// from this value.
            /// </summary>
            public bool AppendModeHidden { get; set; }

            /// <summary>
            /// Lower-cased file extension from UploadFile. "xlsx" selects an XSSF workbook; any
            /// other value, including empty, selects HSSF.
            /// </summary>
            public string extendName { get; set; }

            /// <summary>
            /// "*" means a sheet is matched by form code and title; any other value must equal a
            /// sheet name exactly.
            /// </summary>
            public string SelectedTab { get; set; }

            /// <summary>
            /// True only while an import started by a tab selection is running. It makes Import
            /// treat the sheet as found even when matching fails, so the tab prompt is not shown a
            /// second time.
            /// </summary>
            public bool Specific { get; set; }

        }
        
        [Model]
        public class DataInuptImportFormModel : WebForm<IDataInuptImportProvider>
        {
            /// <summary>
            /// Registers the tab-selection handler, then loads the current form by code within the
            /// task. If the form is missing, only the alert is set and the other provider state is
            /// left as it was.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                Register<MsgTabSelect>(OnGetMsgTabSelect);
                IRunTimeViewController m_runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // The task id comes from a string option and is converted on every load.
                FormDefine currentFormDefine = m_runtimeController.QueryFormByCodeInTask(Convert.ToInt32(Provider.DataInputImportTaskId), Provider.CurrentFormCode);
                if (currentFormDefine == null)
                {
                    Provider.AlertMessage = "未找到表单！";
                    return;
                }
                Provider.AppendModeHidden = currentFormDefine.FormType.Equals(FormType.FixedForm);
                // Defaults are set only on the first load, so a postback keeps the chosen tab, the
                // Specific flag and the unit caption.
                if (!IsPostBack)
                {
                    Provider.CanImport = "Y";
                    Provider.SelectedTab = "*";
                    Provider.Specific = false; 
                    Provider.Form = currentFormDefine.Title;
                    SetEntity();
                }
            }

            /// <summary>
            /// For "OpenChooseTabWin" the command argument is the '?'-separated sheet list that
            /// GetTabs builds.
            /// </summary>
            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    case "OpenChooseTabWin":
                        OpenChooseTabWindow(Provider.CommandArgs);
                        break;
                }
            }

            /// <summary>
            /// Runs when the tab-select window sends back the chosen sheet. The import then matches
            /// that exact sheet name instead of using form-name matching.
            /// </summary>
            private void OnGetMsgTabSelect(object sender, MsgTabSelect msg)
            {
                Provider.Specific = true;
                Provider.SelectedTab = msg.TabTitle;
                Import();
            }

            /// <summary>
            /// Uploads the file, then offers the sheet list for selection. The window opens only
            /// when the upload succeeded and at least one sheet name was found.
            /// </summary>
            public void ChooseTab()
            {
                var blResult = UploadFile();
                if (blResult)
                {
                    string tabs = GetTabs(Provider.extendName);
                    if (!string.IsNullOrEmpty(tabs))
                    {
                        OpenChooseTabWindow(tabs);
                    }
                }
            }

            private void OpenChooseTabWindow(string tabs)
            {
                // The tab list is URL-encoded so that spaces and other characters in sheet names
                // reach the window page intact as one query parameter. The domain id goes with it.
                var strUrl = this.ResolveControlUrl(string.Format("~/Modules/DataInput/UI.DataInput.Plugin/Import/TabSelect.ascx?tabs={0}&Domain={1}", HttpUtility.UrlEncode(tabs), this.Domain.Id));
                WebWindowDefine wmsChooseTildWindowDefine = new WebWindowDefine()
                {
                    Name = "TabSelect",
                    Title = "选择页签",
                    Width = 290,
                    Height = 100,
                    Url = strUrl,
                    Buttons = "close"
                };
                // The window is opened through a message to the client, not through a redirect.
                this.SendMessage(new MSGWindowOpen(wmsChooseTildWindowDefine));
            }

            
            /// <summary>
            /// Opens every file in the upload folder and joins all sheet names with '?'. For
            /// example, sheets "A" and "B" give "A?B". If the folder holds more than one file, it
            /// sets an alert and returns an empty string.
            /// </summary>
            private string GetTabs(string extendName)
            {
                ExcelImport.FileManage fileManage = new ExcelImport.FileManage(Provider.FolderName);
                string[] files = fileManage.GetFiles();               
                if (files.Length > 1)
                {
                    Provider.AlertMessage = "您好，只能选择一个Excel文件！";
                    return string.Empty;
                }
                StringBuilder sbPageNames = new StringBuilder();                
                //查找由fileManage管理的文件夹中的所有的文件
                foreach (string file in files)
                {
                    //循环sheet
                    IWorkbook book;
                    // The workbook format is chosen by the stored extension, not by the file's
                    // content.
                    if (!string.IsNullOrEmpty(extendName) && extendName == "xlsx")
                    {
                        book = new XSSFWorkbook(new FileStream(Path.Combine(fileManage.FullFolderPath, file), FileMode.Open, FileAccess.Read));
                    }
                    else
                    {
                        book = new HSSFWorkbook(new FileStream(Path.Combine(fileManage.FullFolderPath, file), FileMode.Open, FileAccess.Read));
                    }
                    for (int sheetIndex = 0; sheetIndex < book.NumberOfSheets; sheetIndex++)
                    {
                        sbPageNames.AppendFormat("{0}?", book.GetSheetName(sheetIndex));
                    }
               }
               // Removes the trailing '?' left by the last AppendFormat.
               return sbPageNames.ToString(0, sbPageNames.Length - 1);
            }

            /// <summary>
            /// Returns true only for a non-empty xls or xlsx upload that has been copied into a new
            /// managed folder. CanImport is reset to "Y" first, so a new valid upload clears an
            /// earlier "N".
            /// </summary>
            public bool UploadFile()
            {
                Provider.CanImport = "Y";
                //read excel
                WebFileUpload imp = (WebFileUpload)(this.Domain["ImportFromExcel_FileUpload"]);
                ModelUploadServiceHandler.UploadContext context = imp.UploadContext;
                UploadFileStream.Section section = null;
                // With no upload stream, section stays null and the method returns false without
                // setting an alert.
                if (context.UploadFileStream != null)
                {
                    //文件上传成功后，返回文件名和文件流，如果是大文件，则分段上传，使用UploadFileStream的NextSection方法遍历
                    section = context.UploadFileStream.NextSection();
                    if (null == section || string.IsNullOrEmpty(section.FileName))
                    {
                        Provider.CanImport = "N";
                        Provider.AlertMessage = "文件为空或超时，请重新选择文件!";
                        return false;
                    }
                }
                // Names of three characters or fewer fall through to return false without an
                // alert.
                if (section != null && section.FileName.Length > 3)
                {
                    // Takes the text after the last dot in lower case, so "Data.XLSX" gives
                    // "xlsx". A name with no dot gives LastIndexOf -1, so the whole name is taken
                    // and then fails the extension check.
                    string extendName = section.FileName.Substring(section.FileName.LastIndexOf('.') + 1).ToLower();
                    if (extendName == "xls" || extendName == "xlsx")
                    {
                        // The parameterless FileManage provides the folder. Its name is kept in
                        // the provider so that later requests can reopen the same folder through
                        // FileManage(FolderName).
                        ExcelImport.FileManage fileManage = new ExcelImport.FileManage();
                        Provider.FolderName = fileManage.Folder;
                        Provider.extendName = extendName;
                        //向fileManage管理的文件夹中增加文件
                        fileManage.AddFile(section.FileName, section.DataStream);
                        // The upload stream is closed only after AddFile has finished copying it.
                        section.DataStream.Close();
                        return true;
                    }
                    else
                    {
                        Provider.CanImport = "N";
                        Provider.AlertMessage = "文件格式不正确，请转换为excel2003/2007格式文件再进行导入!";
                        return false;
                    }
                }
                return false;
            }

            /// <summary>
            /// 导入
            /// </summary>
            public void Import()
            {
                // A failed upload only hides the client loading bar, because no file is available
                // to read.
                if (Provider.CanImport == "N")
                {
                    Domain.AfterScript += "$.m('DataInputImport1').entry.hideloadingbar();";
                    return;
                }
                Int32 taskid = Convert.ToInt32(Provider.DataInputImportTaskId);
                string dataAreaCode = Provider.DataInputImportAreaCode;
                string period = Provider.DataInputImportPeriod;
                
                // Loads the units the user may see for this task. A null table ends the import
                // without any message.
                IEntityTable table = GetEntityTable();
                if (table == null)
                {
                    return;
                }
                IDataRow unitRow = null;
                // Searches the whole unit tree for the row whose key equals the default entity
                // passed in the query string.
                table.BuildFullTree();
                IList<IDataRow> allUnitRows = table.GetAllRows();
                //得到导入单位
                foreach (IDataRow unit in allUnitRows)
                {
                    if (unit.EntityKeyData.Equals(Provider.DataInputImportDefaultEntity))
                    {
                        unitRow = unit;
                        break;
                    }
                }
                IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                FormDefine formDefine = controller.QueryFormByCodeInTask(Convert.ToInt32(Provider.DataInputImportTaskId), Provider.CurrentFormCode);

                if (unitRow == null)
                {
                    Provider.AlertMessage = "未找到导入单位！";
                    return;
                }
                // The unit's selection keys plus the period form the master key set, which is used
                // for the summary check and for writing the data.
                NameValueSet masterKeys = GetMasterKeys(unitRow.EntitySelectInfo, period);
                //判断当前表单是否为汇总表
                FormDefine coverFormDefine = DataInputCommon.GetCoverFormInTask(Convert.ToInt32(Provider.DataInputImportTaskId));
                // Summary units are refused unless the current form is the task's cover form; the
                // cover form may be imported for any unit.
                if ((coverFormDefine == null || coverFormDefine.ID != formDefine.ID) && DataInputCommon.Is7orHTable(Context, Convert.ToInt32(Provider.DataInputImportTaskId), masterKeys.ToString(), Provider.DataInputImportAreaCode))
                {
                    Provider.AlertMessage = "汇总单位不允许导入！";
                    return;
                }

                ExcelImport.FileManage fileManage = new ExcelImport.FileManage(Provider.FolderName);
                string[] files = fileManage.GetFiles();
                // Resets both message buffers, so the final alert reports only this run.
                ClearInfo();
                FormAuthorityHelper svr = new FormAuthorityHelper(Convert.ToInt32(Provider.DataInputImportTaskId), period, Provider.DataInputImportAreaCode, Context);
                string sheetName = "";
                if (unitRow != null)
                {
                    // The form must be writable for this unit and period. The message falls back
                    // to a fixed text when the result carries no message of its own.
                    BoolResult blResult = svr.IsFormCanWrite(unitRow.EntityKeyData, formDefine.ID);
                    if (!blResult)
                    {
                        AppendError(string.Format("单位【{0}】时期【{1}】表单【{2}:{3}】{4}，不允许修改!", unitRow.RowCaption, period, formDefine.Code, formDefine.Title, blResult.Message ?? "没有权限或者已经" + StaticName.Upload));
                    }
                    else
                    {
                        bool importSuccess;
                        // isFound reports whether a sheet matched the form; importSuccess reports
                        // whether saving that sheet finished without error.
                        bool isFound = FindAFormAndImport(out importSuccess, out sheetName, files, fileManage, formDefine, taskid, dataAreaCode, period, unitRow, masterKeys, Provider.extendName, Provider.SelectedTab);
                        // After a tab selection the flag is used once and cleared, and the import
                        // counts as found even if the chosen sheet did not match.
                        if (Provider.Specific)
                        {
                            Provider.Specific = false;
                            isFound = true;
                        }
                        // When nothing matched, the sheet list is sent to the client, which asks
                        // the user to pick a tab. The run ends here without setting AlertMessage.
                        if (!isFound)
                        {
                            //未找到，则弹出页签选择提示框
                            string tabs = GetTabs(Provider.extendName);
                            if (!string.IsNullOrEmpty(tabs))
                            {
                                // The tab list is JavaScript-encoded because it is placed inside a
                                // single-quoted script string.
                                Domain.AfterScript += "$.m('DataInputImport1').entry.hideloadingbar();" + "$.m('DataInputImport1').ConfirmToChooseTab('" + HttpUtility.JavaScriptStringEncode(tabs) + "');";
                                return;
                            }
                            else
                            {
                                Provider.AlertMessage = "页签名列表为空！";
                                return;
                            }
                        }
                        // A matched sheet whose save did not succeed is reported as content that
                        // does not fit the current form.
                        if (!importSuccess)
                        {
                            AppendError("找到的页签内容与当前表不一致！");
                        }
                    }
                }

                StringBuilder messageStr = new StringBuilder();
                // A success message takes precedence; errors are shown only when nothing was
                // imported.
                if (_infos != null && _infos.Length > 0)
                {
                    messageStr.Append($"[{sheetName}]页签导入成功!");
                    WriteLog("导入成功：" + _infos);
                }
                else if (_errors != null && _errors.Length > 0)
                {
                    messageStr.Append("导入未完成：\n").Append(_errors);
                    WriteLog("导入未完成：" + _errors);
                }
                Provider.AlertMessage = messageStr.ToString();
                Domain.AfterScript += "$.m('DataInputImport1').entry.hideloadingbar();";
                table.Dispose();
            }

            /// <summary>
            /// Writes the import result to the user Excel-import log outside any current
            /// transaction, tagged with the current user's id.
            /// </summary>
            private void WriteLog(string info)
            {
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.UserExcelImport, "数据录入_Excel导入", info, Nep.Context.GetRolContext(Context).UserID, "数据录入"));
            }

            /// <summary>
            /// Message buffers filled during one Import run and reset by ClearInfo; _infos being
            /// non-empty marks the run as successful.
            /// </summary>
            private StringBuilder _errors = new StringBuilder();
            private StringBuilder _infos = new StringBuilder();

            /// <summary>
            /// 添加错误提示信息
            /// </summary>
            /// <param name="error">错误提示信息</param>
            private void AppendError(string error)
            {
                _errors.Append(error);
            }

            /// <summary>
            /// 添加非错误提示信息
            /// </summary>
            /// <param name="info">非错误提示信息</param>
            private void AppendInfo(string info)
            {
                _infos.Append(info);
            }
            /// <summary>
            /// 清空提示信息
            /// </summary>
            private void ClearInfo()
            {
                _errors = new StringBuilder(); _infos = new StringBuilder();
            }

            /// <summary>
            /// 设置登录人登录单位名称
            /// </summary>
            private void SetEntity()
            {
                //查找当前用户管理单位；得到登录人登录单位名称。
                IEntityQuery m_EnQuery = DefaultDataAccessProvider.NewEntityQuery(Context);
                // Same query setup as GetEntityTable, used only to show the caption of the default
                // unit. An empty or null result leaves Entity unset.
                m_EnQuery.LoadMode = EntityLoadMode.None;
                m_EnQuery.FilterRowByAuthority = true;
                m_EnQuery.EntityView = DataInputCommon.GetEntityViewDefine(Convert.ToInt32(Provider.DataInputImportTaskId), Context);
                using (IEntityTable table = m_EnQuery.ExecuteReader(Context))
                {
                    if (table == null || table.Count == 0)
                    {
                        return;
                    }
                    table.BuildFullTree();
                    IList<IDataRow> allUnitRows = table.GetAllRows();
                    //得到导入单位
                    foreach (IDataRow unit in allUnitRows)
                    {
                        if (unit.EntityKeyData.Equals(Provider.DataInputImportDefaultEntity))
                        {
                            Provider.Entity = unit.RowCaption;
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the open unit table for the task filtered by the user's authority. The
            /// caller must dispose it.
            /// </summary>
            private IEntityTable GetEntityTable()
            {
                IEntityQuery m_EnQuery = DefaultDataAccessProvider.NewEntityQuery(Context);
                m_EnQuery.LoadMode = EntityLoadMode.None;
                m_EnQuery.FilterRowByAuthority = true;
                m_EnQuery.EntityView = DataInputCommon.GetEntityViewDefine(Convert.ToInt32(Provider.DataInputImportTaskId), Context);
                return m_EnQuery.ExecuteReader(Context);
            }

            /// <summary>
            /// Parses the unit's selection string into name/value pairs, copies the set and sets
            /// the period key on the copy. For example, selection keys for unit U with period P
            /// give the pairs of U plus the period entry set to P.
            /// </summary>
            private static NameValueSet GetMasterKeys(string entitySelectInfo, string period)
            {
                var m_nvsMasterKeys = new NameValueSet();
                m_nvsMasterKeys.ParseString(entitySelectInfo);
                NameValueSet newMasterKeys = m_nvsMasterKeys.Clone1();
                newMasterKeys["时期"] = period;
                return newMasterKeys;
            }

            /// <summary>
            /// 根据表单代码查找到表单并导入
            /// </summary>
            /// <param name="importSuccess">是否导入成功</param>
            /// <param name="sheetName">Sheet名</param>
            /// <param name="files">Excel文件名集合</param>
            /// <param name="fileManage">文件管理对象</param>
            /// <param name="formDefine">表单定义</param>
            /// <param name="taskid">任务号</param>
            /// <param name="dataAreaCode">地区代码</param>
            /// <param name="period">时期</param>
            /// <param name="unitRow">单位</param>
            /// <param name="masterKeys">主键集</param>
            /// <param name="extendName">扩展名</param>
            /// <returns>是否是自己的表单</returns>
            private bool FindAFormAndImport(out bool importSuccess, out string sheetName, IEnumerable<string> files, ExcelImport.FileManage fileManage
                , FormDefine formDefine, Int32 taskid, string dataAreaCode, string period, IDataRow unitRow, NameValueSet masterKeys, string extendName, string tabTitle)
            {
                // Resets SelectedTab to "*" at the start, so later imports go back to form-name
                // matching whatever tabTitle holds now.
                Provider.SelectedTab = "*";
                bool isMyForm = false;
                importSuccess = false;
                List<IFormDataProvider> dataProviders = new List<IFormDataProvider>();
                StringBuilder _importForms = new StringBuilder();
                string tempSheetName = "";
                //查找由fileManage管理的文件夹中的所有的文件
                foreach (string file in files)
                {
                    IWorkbook book;
                    if (!string.IsNullOrEmpty(extendName) && extendName == "xlsx")
                    {
                        book = new XSSFWorkbook(new FileStream(Path.Combine(fileManage.FullFolderPath, file), FileMode.Open, FileAccess.Read));
                    }
                    else
                    {
                        book = new HSSFWorkbook(new FileStream(Path.Combine(fileManage.FullFolderPath, file), FileMode.Open, FileAccess.Read));
                    }

                    #region 页签选择导入
                    for (int sheetIndex = 0; sheetIndex < book.NumberOfSheets; sheetIndex++)
                    {
                        //得到sheet名字
                        string currentSheetName = book.GetSheetName(sheetIndex);
                        // Keeps the last sheet examined. If nothing matches, the reported sheet
                        // name is the workbook's last sheet.
                        tempSheetName = currentSheetName;
                        //判断是否属于本表
                        if (tabTitle != "*")
                        {
                            //在sheetname为【F004基金管理深圳管理人分层一】情况下的匹配
                            if (tabTitle == currentSheetName)
                            {
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            // Splits at the first space. For form code F004 with title T: "F004 T"
                            // matches, "F004 X" and "F004" are skipped because the first part is
                            // the code but the full name differs, and "T" alone matches by title.
                            string[] names = currentSheetName.Split(' ');
                            if (names[0] == Provider.CurrentFormCode)
                            {
                                //在sheetname为【F004 基金管理深圳管理人分层一】情况下的匹配
                                if (Equals(currentSheetName, Provider.CurrentFormCode + " " + formDefine.Title))
                                {
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else if (Equals(currentSheetName, formDefine.Title))
                            {
                            }
                            else
                            {
                                continue;
                            }
                        }
                        //注册数据Provider
                        isMyForm = true;
                        // If building the provider throws, the method returns true with a null
                        // sheet name and saves nothing.
                        try
                        {
                            var sheet = book.GetSheetAt(sheetIndex);
                            dataProviders.Add(new ExcelFormDataProvider(taskid, period, dataAreaCode, unitRow.EntityKeyData, masterKeys, formDefine, sheet, Context, file));
                        }
                        catch (Exception)
                        {
                            sheetName = null;
                            return true;
                        }
                        _importForms.Append(formDefine.Code + ":" + formDefine.Title + " ");
                        // Only the first matching sheet in a workbook is imported.
                        break;
                    }
                    #endregion
                    //存储导入的数据
                    if (isMyForm)
                    {
                        // Saves the collected sheet data in one batch using the append-mode choice
                        // made on the client.
                        ExcelImport.SaveFormDataBAT fdBat = new ExcelImport.SaveFormDataBAT(Context);
                        fdBat.FormDataProviders = dataProviders;
                        fdBat.IsAppendMode = Provider.AppendMode;
                        fdBat.ExecuteAll();
                        if (fdBat.HasError)
                        {
                            //报错，导入失败
                            AppendError(fdBat.ErrorMessage);
                            // On a save error importSuccess stays false and the client form is not
                            // refreshed.
                            break;
                        }
                        importSuccess = !fdBat.HasError;
                        // Asks the data-input view to reload after a successful save.
                        SendMessage(new DataInuptRefreshMSG());
                        AppendInfo(string.Format("单位【{0}】时期【{1}】表单【{2}】", unitRow.RowCaption, period, _importForms));
                        break;
                    }
                }
                sheetName = tempSheetName;
                return isMyForm;
            }
        }

        /// <summary>
        /// Client-visible contract of the form model. Script getters read the options set in
        /// Page_Load, and script setters run on the client whenever the server assigns a value.
        /// </summary>
        [ModelProvider(typeof(DataInuptImportProvider))]
        public interface IDataInuptImportProvider : IWebFormProvider
        {
            /// <summary>
            /// Shows the alert only for a non-empty value, so assigning an empty string shows
            /// nothing.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示');}")]
            string AlertMessage { set; }

            string FolderName { get; set; }

            /// <summary>
            /// Each getter reads the option that Page_Load filled from the query string of the same
            /// name.
            /// </summary>
            [ModelScriptGetter("return this.options['DataInputImport_TaskId'];")]
            string DataInputImportTaskId { get; }

            [ModelScriptGetter("return this.options['DataInputImport_Period'];")]
            string DataInputImportPeriod { get; }

            [ModelScriptGetter("return this.options['DataInputImport_AreaCode'];")]
            string DataInputImportAreaCode { get; }

            [ModelScriptGetter("return this.options['DataInputImport_DefaultEntity'];")]
            string DataInputImportDefaultEntity { get; }

            [ModelScriptGetter("return this.options['CurrentFormCode'];")]
            string CurrentFormCode { get; }
            /// <summary>
            /// Has no script getter; it is read from the client control state on each request.
            /// </summary>
            bool AppendMode { get; }

            string Entity { set; }

            string Form { set; }

            string CanImport { get; set; }

            /// <summary>
            /// Client script toggles the append-mode control whenever the server sets this value.
            /// </summary>
            [ModelScriptSetter("this.ShowOrHideAppendMode(value);")]
            bool AppendModeHidden { set; }

            string extendName { get; set; }

            string SelectedTab { get; set; }

            bool Specific { get; set; }
        }
    }
}
