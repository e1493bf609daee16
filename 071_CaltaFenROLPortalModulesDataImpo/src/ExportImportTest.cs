/*
 * Test module with one web form whose onOk command branches on the client's testOption value.
 * Export opens the export wizard control in a resizable 1024 by 768 window; Import calls
 * DealImport, which has an empty body. Page_Load resolves the module folder into BaseJsUrl on
 * every request, postbacks included.
 */
using System;
using System.Web;
using System.Web.UI;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport
{

    #region Module Define
    [UsingModels(typeof(WebTestModel))]
    public partial class ExportImportTest : Module
    {
        #region Event Handle
        private string BaseJsUrl;
        protected CaltaFen.ROL.UI.Controls.View.WebFormControl WebTest;
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseJsUrl = ResolveUrl("~/Modules/DataExchange/DataImportExport/");
        }
        #endregion

        #region Provider Define
        /// <summary>
        /// Module Provider
        /// </summary>
        public class WebTestProvider : WebFromProvider, IWebTestProvider
        {
            /// <summary>
            /// Bound to the client through IWebTestProvider; the model compares it exactly against
            /// "Export" and "Import".
            /// </summary>
            public string testOption { get; set; }
        }
        #endregion

        #region Model Define
        /// <summary>
        /// Module Model
        /// </summary>
        [Model]
        public partial class WebTestModel : WebForm<IWebTestProvider>
        {
            public WebTestModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {

            }

            /// <summary>
            /// Commands other than onOk, and onOk with any other testOption, change nothing. The
            /// two comparisons are exact and case-sensitive, so at most one branch runs.
            /// </summary>
            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    case "onOk":
                        {
                            if (Provider.testOption == "Export")
                            {
                                DealExport();
                            }
                            if (Provider.testOption == "Import")
                            {
                               DealImport();
                            }
                        }
                        break;

                }
            }
            private void DealExport()
            {
                string url = "~/Modules/DataExchange/DataImportExport/ExportWizardForm.ascx";
                PopWindow(url, 1024, 768);
            }

            private void DealImport()
            {
            }

            /// <summary>
            /// 打开窗口
            /// </summary>
            private void PopWindow(string url, int width, int height)
            {
                // A width of 0 requests a full-screen window and ignores height; any other width
                // sets both sizes. Either way, CreateType 0 is written into the domain's UserState
                // before the open message is sent.
                WebWindowDefine win = new WebWindowDefine("", ResolveControlUrl(url), true);
                if (width == 0)
                {
                    win.FullScreen = true;
                }
                else
                {
                    win.Width = width;
                    win.Height = height;
                }
                win.Resizable = true;
                (this.Domain.UserState as System.Collections.Generic.Dictionary<string, object>)["CreateType"] = 0;
                SendMessage(new MSGWindowOpen(win));
            }

        }
        /// <summary>
        /// Module Provider`s interface
        /// </summary>
        [ModelProvider(typeof(WebTestProvider))]
        public interface IWebTestProvider : IWebFormProvider
        {
            string testOption { get; set; }
        }
        #endregion
    }
    #endregion
}
