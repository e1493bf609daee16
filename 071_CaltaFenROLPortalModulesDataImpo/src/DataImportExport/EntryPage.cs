/*
 * Portal module that, on its first non-postback load, uses SendMessage to ask the portal to open a
 * 340 by 352 window named DataImportWin, showing the DataImport.ascx control. The nested
 * EntryProvider is an empty IEntryProvider implementation bound to EntryModel through UsingModels.
 * Page_Load does nothing, so all the work happens in the model's OnLoad.
 */
using System;
using System.Web;
using System.Web.UI;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common.DownLoad;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport
{
	#region Entry Module			
    
    [UsingModels(typeof(EntryModel))]
    public partial class EntryPage : Module
    {

        #region Page Method 或 Event Handle
		protected void Page_Load(object sender, EventArgs e)
		{
		}
        #endregion
        
        #region Properties
        //请使用 ResolveUrl 方法而非直接指定
        public String BaseJsUrl
        {
            get;
            set;
        }
        #endregion
    
        #region Provider Define
        
        public class EntryProvider : IEntryProvider
        {
        }
        #endregion
        
        #region Model Define
        
        [Model]
        public partial class EntryModel : Model<IEntryProvider>
        {
            public EntryModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            {
            }
            public override void OnLoad(HttpContext context)
            {
                // Postbacks skip this block, so the window is requested on the initial load and
                // not again on each round trip of the same page.
                if (!IsPostBack)
                {
                    /*在此加入窗口容器并打开数据导入程序*/
                    WebWindowDefine win = new WebWindowDefine("外部数据导入", ResolveControlUrl("~/Modules/DataExchange/DataImportExport/DataImportExport/DataImport.ascx?"), true);
                    win.Width = 340;
                    win.Height = 352;
                    win.Name = "DataImportWin";
                    SendMessage(new MSGWindowOpen(win));
                    
                }
            }
        }
        #endregion

    }
	#endregion

}
