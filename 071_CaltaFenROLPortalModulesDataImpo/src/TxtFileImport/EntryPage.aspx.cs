/*
 * Portal page that opens the text import dialog. Page_Load sets BaseJsUrl to the import script
 * folder. On a first load, EntryModel sends a window-open message for FileImport.ascx in a 340 by
 * 352 window named FileImportWin, titled in Chinese as importing text data. EntryProvider adds
 * nothing to IEntryProvider.
 */
using Portal.API;

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport
{
    [UsingModels(typeof(EntryModel))]
    public partial class EntryPage : global::Portal.API.Module
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            this.BaseJsUrl = "/Modules/DataExchange/DataImportExport/TxtFileImport/js/";
        }

        public string BaseJsUrl
        {
            get;
            set;
        }

        public class EntryProvider : IEntryProvider
        {
        }

        [ModelAttribute]
        public class EntryModel : Model<IEntryProvider>
        {
            public EntryModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                // Without this check, every postback would send the open message again.
                if (!this.IsPostBack)
                {
                    WebWindowDefine define = new WebWindowDefine("导入文本数据",
                        this.ResolveControlUrl(string.Format("~/Modules/DataExchange/DataImportExport/TxtFileImport/FileImport.ascx?")), true);
                    define.Width = 340;
                    define.Height = 352;
                    define.Name = "FileImportWin";

                    this.SendMessage(new MSGWindowOpen(define));
                }
            }
        }
    }
}
