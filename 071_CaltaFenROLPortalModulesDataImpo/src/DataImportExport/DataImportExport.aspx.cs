/*
 * Drives an import from a middle database for a chosen task and period, scoped by an uploaded XML
 * format file, selected entities and selected forms. Selections arrive asynchronously: PopDw and
 * PopForm open picker windows whose results come back as messages handled by OnEntitySelect and
 * OnGetFormChooseResult. Each step parks its result in Domain.UserState under "SelectedDW",
 * "SelectedForm" and "FilePath". Import reads those keys and falls back to all entities, the
 * format file's form codes or a fresh upload when a key is missing. It then clears UserState
 * before running the import with the saved ConfigInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Portal.API;

using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Common;

using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy;
using System.Data;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;
using CaltaFen.ROL.DataTransfer.DataImportExport;
using CaltaFen.ROL.DataTransfer.DataImportExport.DAO;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport
{
    [UsingModels(typeof(FormModel), typeof(FileUploadBase))]
    public class DataImport : Module
    {
        protected WebFileUploadControl WebFileUploadControl1;

        public string BaseJsUrl { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Control setup runs only on the first render; postbacks keep the values already set.
            if (!IsPostBack)
            {
                BaseJsUrl = "/Modules/DataExchange/DataImportExport/DataImportExport/js/";
                // ModelName must match the "DataUpload" key that Upload looks up in Domain;
                // ModelType binds the control to the FileUploadBase model.
                WebFileUploadControl1.ModelName = "DataUpload";
                WebFileUploadControl1.ModelType = TypeUtil.GetTypeName(typeof(FileUploadBase));
                WebFileUploadControl1.Domains = "DataImport";
            }
        }

        [Model]
        public class FileUploadBase : WebFileUpload
        {
        }

        [ModelProvider(typeof(FormProvider))]
        public interface IFormProvider : ITaskSelectProvider, IWebFormProvider
        {
            /// <summary>
            /// Reading SplitSymbol on the server takes the value returned by this client script
            /// function.
            /// </summary>
            [ModelScriptGetter("return this.onGetSplitSymbol();")]
            string SplitSymbol { get; }

            [ModelScriptSetter("this.onShowMessage(value);")]
            string ShowMessage { set; }

            [ModelScriptSetter("this.onSetSchemaList(value);")]
            string SetSchemaList { set; }

            [ModelScriptSetter("this.onSetDWSelect(value);")]
            string DWSelect { set; }

            [ModelScriptSetter("this.onSetFormSelect(value);")]
            string FormSelect { set; }
        }

        public class FormProvider : TaskSelectProvider, IFormProvider
        {
            public string SplitSymbol { get; set; }

            public string ShowMessage { get; set; }

            public string SetSchemaList { get; set; }

            public string DWSelect { get; set; }

            public string FormSelect { get; set; }

        }

        [Model]
        public class FormModel : TaskSelectModelBase<IFormProvider>
        {
            public FormModel(string name, ScopeCode scope)
                : base(name, scope) { }

            public override void OnLoad(HttpContext context)
            {
                base.OnLoad(context);

                // Handlers are registered on every load so that results from the picker windows
                // opened by PopDw and PopForm reach this model.
                Register<MsgFormChooseResult>(OnGetFormChooseResult);
                Register<MSGSelectEntitys>(OnEntitySelect);
            }

            private void BindSchema()
            {
                System.Text.StringBuilder mbJsText = new System.Text.StringBuilder();
                // Each configured schema becomes one selected option; with none, the literal
                // marker "emputy" is sent instead of an empty string.
                List<ConfigInfo> configInfos = new ConfigFile().Load("1");
                foreach (var configInfo in configInfos)
                {
                    mbJsText.Append(new OptionHtml(configInfo.Schema, configInfo.Schema, true));
                }
                Provider.SetSchemaList = mbJsText.Length == 0 ? "emputy" : mbJsText.ToString();
            }

            public void PopDw()
            {
                string selectInfo = Provider.AllSelectInfo;
                // AllSelectInfo must hold at least "taskId,period"; empty entries are dropped, so
                // "12,,P1" gives task 12 and period "P1". A missing part or a non-numeric task id
                // throws.
                string[] selArr = selectInfo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                int taskId = int.Parse(selArr[0]);
                string period = selArr[1].ToString();

                // The current time in binary form is passed as the query version date for the
                // entity picker.
                long time = DateTime.Now.ToBinary();

                SelectEntitysUrl selectEntityUrl = SelectEntitysUrl.CreateInstanceForTask(taskId, Context);
                // Domains is passed as a script-style array literal holding this domain's id, e.g.
                // id D1 gives "['D1']".
                selectEntityUrl.Domains = "['" + Domain.Id + "']";
                selectEntityUrl.QueryVersionDate = time;
                selectEntityUrl.DataArea = "";
                selectEntityUrl.DisplayMode = 0;
                selectEntityUrl.Period = period;
                selectEntityUrl.CanChangeView = true;

                string url = selectEntityUrl.GetSelectEntitysUrl();
                WebWindowDefine window = new WebWindowDefine("", ResolveControlUrl(url), true);
                Domain.UserState["CreateType"] = 0;//实体树下拉菜单
                window.Title = "实体选择";
                window.Width = 700;
                window.Height = 500;
                window.Buttons = "close";
                window.Modal = true;

                // The chosen entities come back later as MSGSelectEntitys, handled by
                // OnEntitySelect.
                SendMessage(new MSGWindowOpen(window));
            }

            public void PopForm()
            {
                try
                {
                    // GetAllSelectFormCode runs first and uploads the format file now, storing its
                    // path; a missing or non-XML file fails here and its message is shown instead
                    // of opening the window.
                    Domain.UserState["formCode"] = GetAllSelectFormCode();
                    string selectInfo = Provider.AllSelectInfo;
                    string[] selArr = selectInfo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    int taskId = int.Parse(selArr[0]);
                    // The chooser returns client names, and its result arrives as
                    // MsgFormChooseResult, handled by OnGetFormChooseResult.
                    string url = FormChooseUtil.GetFormChooseCtrlUrl(true, "DataImport", taskId, FormChooseGetResultMode.ClientNames, Domain.Id);
                    WebWindowDefine window = new WebWindowDefine("表单选择", ResolveControlUrl(url), true);
                    window.Width = 720;
                    window.Height = 490;
                    window.Buttons = "close";
                    SendMessage(new MSGWindowOpen(window));
                }
                catch (Exception ex)
                {
                    Provider.ShowMessage = ex.Message;
                }
            }

            private void OnGetFormChooseResult(object sender, MsgFormChooseResult msg)
            {
                // The page only gets a count summary, e.g. three forms gives "[3/所有表单]"; the
                // comma-joined ids stored under "SelectedForm" are what Import later reads.
                Provider.FormSelect = string.Format("[{0}/所有表单]", msg.FormIdInts.Count());

                Domain.UserState["SelectedForm"] = string.Join(",", msg.FormIds);
            }

            private void OnEntitySelect(object sender, MSGSelectEntitys msg)
            {
                // Same pattern for entities: the count goes to the page and the comma-joined
                // entity keys go to "SelectedDW".
                Provider.DWSelect = string.Format("[{0}/所有单位]", msg.SelectedEntityKeyDatas.Length);
                Domain.UserState["SelectedDW"] = string.Join(",", msg.SelectedEntityKeyDatas);
            }

            /// <summary>
            /// 获取任务下所有表单
            /// </summary>
            /// <param name="taskId"></param>
            /// <returns></returns>
            private string SetAllForm(int taskId)
            {
                // Builds a comma list of every form ID in the task, e.g. IDs 3 and 7 give "3,7";
                // with no forms the result is empty.
                IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

                string formIds = "";
                List<FormDefine> formDefines = runTimeViewController.QueryAllFormDefinesByTask(taskId).ToList();
                foreach (var formDefine in formDefines)
                {
                    formIds += formDefine.ID + ",";
                }
                return formIds.TrimEnd(',');
            }

            /// <summary>
            /// 获取所有单位数
            /// </summary>
            /// <param name="taskId"></param>
            /// <returns></returns>
            private string SetAllDw(int taskId, string period)
            {
                string dws = string.Empty;
                // The entity table is queried only when no selection is stored; otherwise an empty
                // string is returned.
                if (!Domain.UserState.ContainsKey("SelectedDW") || Domain.UserState["SelectedDW"] == null)
                {
                    // The using block disposes the table once all entity keys are collected.
                    using (IEntityTable tbl = GetEntityTable(null, taskId, period))
                    {
                        IList<IDataRow> rows = tbl.GetAllRows();
                        foreach (IDataRow dataRow in rows)
                        {
                            dws += dataRow.EntityKeyData + ",";
                        }
                        dws = dws.TrimEnd(',');
                    }
                }

                return dws;
            }

            /// <summary>
            /// 获取DataTable
            /// </summary>
            /// <param name="rowFilter"></param>
            /// <param name="taskId"></param>
            /// <param name="period"></param>
            /// <returns></returns>
            public IEntityTable GetEntityTable(string rowFilter, int taskId, string period)
            {
                // Empty data area code, so the query is not narrowed to a data area.
                string dataAreaCode = "";//数据区域
                return GetEntityTable(rowFilter, taskId, period, dataAreaCode, Context);
            }

            /// <summary>
            /// 获取entityTable
            /// </summary>
            /// <param name="rowFilter"></param>
            /// <param name="taskId"></param>
            /// <param name="period"></param>
            /// <param name="dataAreaCode"></param>
            /// <param name="rolContext"></param>
            /// <returns></returns>
            public IEntityTable GetEntityTable(string rowFilter, int taskId, string period, string dataAreaCode, IContext rolContext)
            {
                // The task's default entity view is used, and rows are filtered by the current
                // user's authority.
                int entityViewId = ((BaseDefine)EntityUtil.GetDefaultEntityView(rolContext, taskId)).ID;

                EntityViewDefine ev = EntityUtil.GetEntityViewDefine(entityViewId);
               
                IEntityQuery eq = DefaultDataAccessProvider.NewEntityQuery(rolContext);
                eq.LoadMode = EntityLoadMode.Task;
                eq.FilterRowByAuthority = true;
                eq.EntityView = ev;
                eq.DefaultTaskId = taskId;
                eq.RowFilter = rowFilter;
                //获取数据期的数据
                eq.MasterKeys = new NameValueSet();
                // With a period, rows are restricted through the period master key; without one,
                // the query spans all date versions.
                if (!string.IsNullOrEmpty(period))
                {
                    eq.MasterKeys["时期"] = period;
                }
                else
                {
                    eq.QueryVersionDate = TableDefine.DateVersionForAll;
                }

                eq.DataAreaCode = dataAreaCode;
                // The returned table is open; the caller owns it and must dispose it.
                return eq.ExecuteReader(rolContext);
            }

            public void Import()
            {
                try
                {
                    // Same "taskId,period" parsing as PopDw; a parse failure is reported through
                    // ShowMessage by the catch below.
                    string selectInfo = Provider.AllSelectInfo;
                    string[] selArr = selectInfo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    int taskId = int.Parse(selArr[0]);
                    string period = selArr[1];

                    string dws = string.Empty;
                    // Entities fall back in this order: the stored picker result, otherwise every
                    // entity the user may see for the task and period.
                    if (Domain.UserState.ContainsKey("SelectedDW") && Domain.UserState["SelectedDW"] != null)
                    {
                        dws = Domain.UserState["SelectedDW"].ToString();
                    }
                    else
                    {
                        dws = SetAllDw(taskId, period);
                    }

                    string forms = string.Empty;
                    // Forms fall back to the codes read from the format file, which also uploads
                    // the file if that has not happened yet.
                    if (Domain.UserState.ContainsKey("SelectedForm") && Domain.UserState["SelectedForm"] != null)
                    {
                        forms = Domain.UserState["SelectedForm"].ToString();
                    }
                    else
                    {
                        forms = GetAllSelectFormCode();
                    }
                    //获取路径
                    string filePath = string.Empty;
                    // A path stored by PopForm or by the form-code fallback just above is reused
                    // instead of uploading again.
                    if (Domain.UserState.ContainsKey("FilePath"))
                        filePath = Domain.UserState["FilePath"].ToString();
                    else
                        filePath = Upload();

                    // Every stored selection and path is cleared here, so the next import starts
                    // from defaults even if this one fails later.
                    Domain.UserState.Clear();
                    List<int> formIds = new List<int>();
                    string[] formsArr = forms.Split(new char[] { ',' });
                    if (formsArr.Length > 0)
                    {
                        IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                        IList<FormDefine> allForms = runTimeViewController.QueryAllFormDefinesByTask(taskId);
                        // Each code is looked up among the task's forms; blanks and codes not in
                        // the task are skipped, e.g. "A,,B" with only A in the task gives one ID.
                        for (int i = 0; i < formsArr.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(formsArr[i]))
                            {
                                var form1 = allForms.Where(f => f.Code == formsArr[i]).FirstOrDefault();
                                if (form1!=null)
                                {
                                    formIds.Add(form1.ID);
                                }
                            }
                        }
                    }

                    //格式文件导入
                    ConfigInfo configInfo = new ConfigInfoDAO().GetConfigInfo();

                    // With no saved configuration, nothing is imported and ShowMessage is left
                    // unset.
                    if (configInfo != null)
                    {
                        var import = ImportExportManagerFactory.GetMiddleBaseImport();
                        ImportParaMiddleDb para = new ImportParaMiddleDb(taskId, period, "", filePath, formIds, null, configInfo, dws);
                        // The import mode comes from the saved configuration's DoDataType.
                        para.ImportMode = configInfo.DoDataType;
                        import.Import(Context, para);

                        // "success" is reported only when Import returns without throwing.
                        Provider.ShowMessage = "success";
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including the DataImportException messages from Upload, is
                    // shown to the page as its message text.
                    Provider.ShowMessage = ex.Message;
                }
            }

            #region 格式文件导入导出

            /// <summary>
            /// 获取任务下所有的表单
            /// </summary>
            /// <returns></returns>
            private string GetAllSelectFormCode()
            {
                System.Text.StringBuilder result = new System.Text.StringBuilder();
                // The file is uploaded and its path recorded before parsing, so Import can reuse
                // the path even if parsing fails.
                var filePath = Upload();
                Domain.UserState["FilePath"] = filePath;
                if (!string.IsNullOrEmpty(filePath))
                {
                    IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    // All form codes in the system, not only this task's, are passed to the format
                    // file loader.
                    IList<FormDefine> allForms = runTimeViewController.QueryAllFormDefines();
                    List<string> allFormCode = allForms.Select(f => f.Code).ToList();

                    var proj = FormatFile.LoadFormatFile(filePath, allFormCode);
                    // The result lists the unitcat code first when present, then each report code,
                    // e.g. "U1,R1,R2"; if nothing is found it is empty.
                    if (proj.unitcat != null)
                        result.Append(proj.unitcat.Code).Append(",");
                    if (proj.report != null && proj.report.Count > 0)
                    {
                        foreach (var report in proj.report)
                        {
                            result.Append(report.Code).Append(",");
                        }
                    }
                }
                return result.ToString().TrimEnd(',');
            }

            private string Upload()
            {
                WebFileUpload fileUpload = (WebFileUpload)Domain["DataUpload"];
                var uploadContext = fileUpload.UploadContext;
                // Each failure raises a DataImportException whose message is shown on the page.
                if (uploadContext.UploadFileStream == null)
                {
                    throw new DataImportException("导入错误：文件上传失败，请重试");
                }
                // Only the first section of the upload is read; an empty or nameless file is
                // rejected.
                var section = uploadContext.UploadFileStream.NextSection();
                if (section == null || section.FileSize == 0 || section.DataStream.Length == 0 || section.FileName == null)
                {
                    throw new DataImportException("导入错误：请选择数据格式文件");
                }


                string extension = System.IO.Path.GetExtension(section.FileName);
                // The extension check is case-insensitive, so ".XML" also passes.
                if (!extension.ToLower().Equals(".xml"))
                {
                    throw new DataImportException("导入错误：格式文件不合法，请选择后缀为xml的文件");
                }

                String virtualPath = System.Web.HttpRuntime.AppDomainAppPath + "Data/Import/";
                if (!System.IO.Directory.Exists(virtualPath))
                {
                    System.IO.Directory.CreateDirectory(virtualPath);
                }
                // GetFileName keeps only the name part of the client-supplied path.
                string fileName = System.IO.Path.GetFileName(section.FileName);
                // Each upload gets its own directory named by a 32-hex-digit GUID, so same-named
                // files from different imports do not overwrite each other.
                string uniqueDir = virtualPath + Guid.NewGuid().ToString("N") + "/";
                System.IO.Directory.CreateDirectory(uniqueDir);
                string path = uniqueDir + fileName;
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                section.SaveToFile(path);
                // The path is stored in UserState for Import and later calls to reuse.
                Domain.UserState["FilePath"] = path;
                return path;
            }

            #endregion
        }
    }
}
