/*
 * Opens the data area merge and split tool in a framework window. On every page load the page
 * builds `BaseJsUrl`, the script folder path. On the first, non-postback load, the nested model
 * asks the host framework to open `DataAreaMergerSplit.ascx` in a 900×500 window named
 * `ConfigsShow`. The provider adds no members beyond its base class and interface, and `Command`
 * does nothing.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using Portal.API;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 数据区域合并分离的激活窗口
    /// </summary>
    [UsingModels(typeof(DaIndex.DaIndexModel))]
    public partial class DaIndex : Module
    {
        protected string BaseJsUrl="";
        protected void Page_Load(object sender, EventArgs e)
        {
            // The application path is prefixed only when the site is not at the root. For example,
            // "/" gives "/Modules/Common/DataAreaMergerSplit/Js", while "/rol" gives
            // "/rol/Modules/Common/DataAreaMergerSplit/Js".
            BaseJsUrl=(Request.ApplicationPath!="/"?Request.ApplicationPath:"")+"/Modules/Common/DataAreaMergerSplit/Js";
            
        }


        #region ActiveDaProvider 激活数据区域MODEL
        public class DaIndexProvider : WebFromProvider, IDaIndexProvider
        {
            public DaIndexProvider()
            {
            }
        }
        #endregion
        #region ActiveDaModel 激活数据区域Model
        [Model]
        public class DaIndexModel : WebForm<IDaIndexProvider>, ICommand
        {
            public DaIndexModel(string name, ScopeCode scope) : base(name, scope)
            {
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
                // Checking for a postback opens the window only on the first request, so postbacks
                // from the page do not open it again.
                if (!IsPostBack)
                {
                    WebWindowDefine wHelp = new WebWindowDefine("数据分区合并分离",ResolveControlUrl("~/Modules/Common/DataAreaMergerSplit/DataAreaMergerSplit.ascx"), true);
                    wHelp.Height = 500;
                    wHelp.Width = 900;
                    wHelp.Name = "ConfigsShow";
                    // The window opens through a framework message rather than by this page
                    // rendering the control.
                    SendMessage(new MSGWindowOpen(wHelp));//发送消息到框架
                }
            }

            public override void Command()
            {

            }
        }
        #endregion
    }
}
