/*
 * Page model that, on the first load only, asks the portal to open an 800 by 600 window named
 * FieldFilter showing the FieldFilter.ascx control.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Web;
using System.Web.UI;

namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    /// <summary>
    /// 后台界面模型
    /// </summary>
    [Model]
    public class BackgroundPageModel : WebForm<IWebFormProvider>
    {
        public BackgroundPageModel(string name, ScopeCode scope)
            : base(name, scope)
        {

        }
        /// <summary>
        /// 这是界面初始化的接口
        /// 在此方法中添加界面加载时需要执行的逻辑
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(HttpContext context)
        {
            // Postbacks skip this block, so the window is opened once rather than again on every
            // round trip.
            if (!IsPostBack)
            {
                //加载主界面内容到Portal中
                WebWindowDefine window = new WebWindowDefine("指标过滤", ResolveControlUrl("~/Modules/BasicBizServices/FieldFilter/FieldFilter.ascx"), true);
                window.Name = "FieldFilter";
                window.Width = 800;
                window.Height = 600;
                // The window is opened by sending a MSGWindowOpen message, not by rendering it on
                // this page.
                SendMessage(new MSGWindowOpen(window));
            }
        }
        public override void Command()
        {
        }
    }
}
