/*
 * A portal dialog that imports survey form data from an uploaded text file. Page_Load copies the
 * task, period, area, entity-view, default-entity and form ids from the query string into the form
 * control's options, and the provider interface reads them back through script getters. On first
 * load the model looks up the default entity's caption and the current form's title for display.
 * The Import command reads the uploaded .txt file, hands its text to
 * SurveyFormHelper.ImportFormData, reports the outcome through AlertMessage and sends a refresh
 * message to other plugins.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using System.IO;
using System.Data.OleDb;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using System.Collections;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.DataInput.EntitySelector;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model.Service;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.EntityTree;
namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [UsingModels(typeof(DataInputImportSurveyFormModel),typeof(FileUploadModel))]
    public class DataInputImportSurvey : Module
    {
        protected WebFormControl DataInputImportSurveyModel;
        protected WebFileUploadControl WebFileUploadControl1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Each key added to Options here is read by the matching ModelScriptGetter on
            // IDataInputImportSurveyProvider, so renaming a key on one side needs the same rename
            // on the other. A missing query parameter is stored as null.
            DataInputImportSurveyModel.Options.Add("TaskId",Request.QueryString["TaskId"]);
            DataInputImportSurveyModel.Options.Add("Period", Request.QueryString["Period"]);
            DataInputImportSurveyModel.Options.Add("AreaCode", Request.QueryString["AreaCode"]);
            DataInputImportSurveyModel.Options.Add("EntityViewId", Request.QueryString["EntityViewId"]);
            DataInputImportSurveyModel.Options.Add("DefaultEntity", Request.QueryString["DefaultEntity"]);
            DataInputImportSurveyModel.Options.Add("CurrentFormId", Request.QueryString["CurrentFormId"]);

        }




        public class DataInputImportSurveyProvider : WebFromProvider, IDataInputImportSurveyProvider
        {           
            /// <summary>
            /// This is the concrete provider that the ModelProvider attribute binds to the
            /// interface; it only holds the values exchanged with the page.
            /// </summary>
            public string AlertMessage { get; set; }
            public string TaskId { get; set; }
            public string Period { get; set; }
            public string AreaCode { get; set; }
            public string EntityViewId { get; set; }
            public string DefaultEntity { get; set; }
            public string CurrentFormId { get; set; }
            public string Entity { get; set; }
            public string Form { get; set; }
        }

        [Model]
        public class DataInputImportSurveyFormModel : WebForm<IDataInputImportSurveyProvider>
        {
            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    // Skipped on postbacks, so the entity and form lookups run once, when the
                    // dialog opens.
                    SetEntityAndForm();
                }
            }

            NameValueSet _entityKeys;
            /// <summary>
            /// Resolved lazily from the IEntitySelector model the domain holds. If none is found,
            /// the field stays null and the lookup is tried again on the next read.
            /// </summary>
            public NameValueSet EntityKeys
            {
                get
                {
                    if (_entityKeys == null)
                    {
                        IEntitySelector es = Domain.FindModel<IEntitySelector>();
                        if (es != null)
                        {
                            _entityKeys = es.EntityKeys;
                        }
                    }
                    return _entityKeys;
                }
            }

            public void SetEntityAndForm()
            {
                // 获取报告实体
                CaltaFen.ROL.DataAccess.IEntityQuery entityQuery = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewEntityQuery(Context);
                // Only data rows are loaded, and rows outside the user's authority are dropped, so
                // a default entity the user may not see is never matched below.
                entityQuery.LoadMode = EntityLoadMode.DataOnly;
                entityQuery.FilterRowByAuthority = true;
                entityQuery.EntityView = DataInputCommon.GetEntityViewDefine(Convert.ToInt32(Provider.TaskId), Context);
                IEntityTable entityTable = entityQuery.ExecuteReader(Context);

                IList<IDataRow> allRows = entityTable.GetAllRows();
                foreach (IDataRow r in allRows)
                {
                    // Takes the caption of the first row whose key equals DefaultEntity; when no
                    // row matches, Entity is never set.
                    if (r.EntityKeyData.Equals(Provider.DefaultEntity))
                    {
                        Provider.Entity = r.RowCaption;
                        break;
                    }
                }
                IRunTimeViewController runtimeController = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // int.Parse throws if CurrentFormId is missing or not numeric, so this lookup
                // needs the query string to carry a form id.
                CaltaFen.ROL.Definitions.FormDefine fd = runtimeController.QueryFormById(int.Parse(this.Provider.CurrentFormId));
                this.Provider.Form = fd.Title;
            }
            /// <summary>
            /// 导入
            /// </summary>
            public void Import()
            {
                // Depends on the domain entry named FileUpload being a WebFileUpload; the cast
                // throws if it is another type.
                CaltaFen.ROL.UI.Controls.WebFileUpload fileUpload = (CaltaFen.ROL.UI.Controls.WebFileUpload)this.Domain["FileUpload"];
                var context = fileUpload.UploadContext;
                UploadFileStream.Section section = null;
                // With no upload stream nothing happens at all: no alert is set and no refresh is
                // sent.
                if (context.UploadFileStream != null)
                {
                    // Only the first section of the upload is read.
                    section = context.UploadFileStream.NextSection();
                    if (section == null || string.IsNullOrEmpty(section.FileName))
                    {
                        this.Provider.AlertMessage = "<font color='red'>文件为空或超时!</font>";
                        return ;
                    }
                    // The extension test ignores case, so Data.TXT passes.
                    if (!section.FileName.ToLower().EndsWith(".txt"))
                    {
                        Provider.AlertMessage = "请选择txt文件进行导入";
                        return;
                    }
                    
                    // Encoding.Default is the system ANSI code page on .NET Framework, so
                    // non-ASCII text only reads correctly if the file was saved in that code page.
                    StreamReader reader = new StreamReader(section.DataStream,Encoding.Default);
                    string data = reader.ReadToEnd();
                    string errorMsg = null;
                    bool error = SurveyFormHelper.ImportFormData(int.Parse(Provider.TaskId), int.Parse(Provider.CurrentFormId), data, Context, Provider.AreaCode, this.EntityKeys, out errorMsg);
                    // A true return from ImportFormData is reported as success, with any errorMsg
                    // appended after a comma, as in "导入成功,<errorMsg>". A false return shows the
                    // failure prefix followed by errorMsg.
                    if (error)
                    {
                        Provider.AlertMessage = "导入成功" + (errorMsg != null ? "," + errorMsg : null);
                    }
                    else
                    {
                        Provider.AlertMessage = "导入失败:" + errorMsg;
                    }
                    // Sent after both success and failure, so listening views reload whatever data
                    // the import may have changed.
                    SendMessage(new DataInuptRefreshMSG());
                }
            }

        }



        [ModelProvider(typeof(DataInputImportSurveyProvider))]
        public interface IDataInputImportSurveyProvider : IWebFormProvider
        {

            /// <summary>
            /// Any non-empty message shows an alert and then closes the DataInputImportSurvey
            /// window, so the empty-file and wrong-type messages also end the dialog.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示');$.ui.window.close('DataInputImportSurvey');}")]
            string AlertMessage { set; }

            [ModelScriptGetter("return this.options['TaskId'];")]
            string TaskId { get; }

            [ModelScriptGetter("return this.options['Period'];")]
            string Period { get; }

            [ModelScriptGetter("return this.options['AreaCode'];")]
            string AreaCode { get; }

            [ModelScriptGetter("return this.options['EntityViewId'];")]
            string EntityViewId { get; }

            [ModelScriptGetter("return this.options['DefaultEntity'];")]
            string DefaultEntity { get; }

            [ModelScriptGetter("return this.options['CurrentFormId'];")]
            string CurrentFormId { get; }

            /// <summary>
            /// Entity and Form are set-only: the server pushes the resolved entity caption and form
            /// title to the page and never reads them back.
            /// </summary>
            string Entity
            {
                set;
            }

            string Form
            {
                set;
            }
        }

    }
}
