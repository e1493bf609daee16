/*
 * Result dialog for the text import. On first load, WebFormModel takes the HTML summary that
 * FileImport's FormModel stored under DataImportResult in user state and puts it in the provider's
 * LogContent. Postbacks leave LogContent as it is.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport
{
    [UsingModelsAttribute(typeof(WebFormModel))]
    public partial class LogInfo : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        protected CaltaFen.ROL.UI.Controls.View.WebFormControl WebLogInfoForm1;

        #region life methods
        protected void Page_Load(object sender, EventArgs e)
        {
            this.BaseJsUrl = "/Modules/DataExchange/DataImportExport/TxtFileImport/js/";
        }
         #endregion

        public string BaseJsUrl
        {
            get;
            set;
        }

        #region model class define
        /// <summary>
        /// Implements IMyWebFormProvider by adding an auto-property for LogContent to the
        /// WebFromProvider base.
        /// </summary>
        public class WebFormProvider : WebFromProvider, IMyWebFormProvider
        {
            public string LogContent
            {
                get;
                set;
            }
        }

        /// <summary>
        /// 模型定义
        /// </summary>
        [ModelAttribute()]
        public class WebFormModel : WebForm<IMyWebFormProvider>, ICommand
        {
            public WebFormModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            #region inherit methods
            public override void OnLoad(HttpContext context)
            {
                if (this.IsPostBack == false)
                {
                    object obj = null;
                    // The entry is read but not removed, so opening the dialog again shows the
                    // last stored summary; a missing key leaves obj null, and LogContent then
                    // becomes null.
                    this.Domain.UserState.TryGetValue("DataImportResult", out obj);
                    // The cast throws if a value that is not a string was stored under this key.
                    string logInfo = (String)obj;
                    this.Provider.LogContent = logInfo;
                }
            }

            public override void Command()
            {
            }     
            #endregion
        }

        /// <summary>
        /// 表单接口
        /// </summary>
        [ModelProviderAttribute(typeof(WebFormProvider))]
        public interface IMyWebFormProvider : IWebFormProvider
        {
            string LogContent 
            {
                set;
                get;
            }
        }
        #endregion
    }
}
