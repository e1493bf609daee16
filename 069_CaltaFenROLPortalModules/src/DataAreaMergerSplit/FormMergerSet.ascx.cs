/*
 * A dialog for choosing how each form is loaded: on page load it builds the base URL for the
 * dialog's scripts. On the first load its model tells the client, through SetMergerStatus, whether
 * the shared parameter cache is in report-form mode ("1") or document mode ("0"). Its commands
 * broadcast a ReloadFormGrid message carrying a mode code for the form grid. Values assigned to
 * the provider run the client script attached to each property in IFormMergerSetsProvider.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.Portal.Modules.Common;
using CaltaFen.ROL.Portal.Modules.Common.Entity;
using CaltaFen.ROL.Portal.Modules.EntityTree;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.QueryImpl;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.Portal.Modules.Common.AreaSelector;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.Portal.Service;
namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 报表装入/文档装入设置
    /// </summary>
    [UsingModels(typeof(FormGridModel), typeof(FormMergerSetsModel))]
    public class FormMergerSet : ModelUserControl
    {
        /// <summary>
        /// Stays empty until Page_Load fills it, so the page markup can only use it after that
        /// point.
        /// </summary>
        protected string BaseJsUrl = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // When the application sits at the site root, ApplicationPath is "/", and it is
            // dropped to avoid a double slash; for an application at "/portal" this gives
            // "/portal/Modules/Common/DataAreaMergerSplit/Js".
            BaseJsUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/Modules/Common/DataAreaMergerSplit/Js";
        }
        /// <summary>
        ///窗口提供程序 
        /// </summary>
        public class FormMergerSetsProvider : WebFromProvider, IFormMergerSetsProvider
        {
            /// <summary>
            /// Forms
            /// </summary>
            public ArrayList DataConfigs { get; set; }
            /// <summary>
            /// 关闭窗口
            /// </summary>
            public string CloseWindow { get; set; }

            /// <summary>
            /// 设置筛选表单状态
            /// </summary>
            public string SetMergerStatus { get; set; }
        }

        [Model]
        public class FormMergerSetsModel : WebForm<IFormMergerSetsProvider>, IWebForm
        {
            public FormMergerSetsModel(string name, ScopeCode scope)
                : base(name, scope)
            {

            }

            public override void OnLoad(HttpContext context)
            {
                // Only the first load pushes the status, so postbacks do not call the client
                // onSetMerger again.
                if (IsPostBack)
                {
                    return;
                }
                // RecodeEntityModel sets IsFormConfig to true for its Form command and false for
                // Document just before opening this window, so this flag tells the client which
                // kind of settings is being edited.
                if (ParamCacheController.IsFormConfig)
                {
                    Provider.SetMergerStatus = "1";
                }
                else
                {
                    Provider.SetMergerStatus = "0";
                }
            }
            public DataAreaParamCache ParamCacheController
            {
                get
                {
                    // Each read asks ParamCacheManager for the controller, and RecodeEntityModel
                    // reads it the same way; state set there is visible here.
                    return ParamCacheManager.GetCacheController();
                }
            }

            public override void Command()
            {
                // The command names map to ReloadFormGrid codes: AllNot to 0, AllIn to 1 and
                // AllMerger to 2; any other name sends nothing.
                switch (Provider.CommandName)
                {
                    case "AllNot":
                        SendMessage(new ReloadFormGrid(0));
                        break;
                    case "AllMerger":
                        SendMessage(new ReloadFormGrid(2));
                        break;
                    case "AllIn":

                        SendMessage(new ReloadFormGrid(1));
                        break;

                }
            }
        }

        [ModelProvider(typeof(FormMergerSetsProvider))]
        public interface IFormMergerSetsProvider : IWebFormProvider
        {
            ArrayList DataConfigs { get; set; }

            /// <summary>
            /// A non-empty value clicks the element with class processcalcel inside this form's
            /// entry, so closing goes through that element's own click handler.
            /// </summary>
            [ModelScriptSetter("if(value){$('.processcalcel',this.entry).click();}")]
            string CloseWindow { set; }

            /// <summary>
            /// Both "1" and "0" are non-empty strings, so onSetMerger is called in either mode.
            /// </summary>
            [ModelScriptSetter("if(value){this.onSetMerger(value);}")]
            string SetMergerStatus { set; }
        }

    }
}
