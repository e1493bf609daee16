/*
 * Portal module that, on its first non-postback load, asks the portal to open a 340 by 352 window
 * showing the DataImportConfig.ascx control. The window carries the name DataImportWin, the same
 * name the import entry module uses. EntryProvider is an empty IEntryProvider implementation, and
 * Page_Load does nothing, so the model's OnLoad does all the work.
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
    public partial class EntryPageConfig : Module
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
                // Only the initial request opens the window; postbacks of the same page leave it
                // alone.
                if (!IsPostBack)
                {
                    /*在此加入窗口容器并打开数据导入程序*/
                    WebWindowDefine win = new WebWindowDefine("中间库配置", ResolveControlUrl("~/Modules/DataExchange/DataImportExport/DataImportExport/DataImportConfig.ascx?"), true);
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
