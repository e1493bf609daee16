/*
 * Form model that, on its first non-postback load, sends a window-open message to show the
 * data-check manager control in a resizable 725 by 517 window. Later postbacks and commands do
 * nothing.
 */
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Web;




namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// 弹出与审核结果处理相关的对话框
    /// </summary>
    [Model]
    public class BlankPopFormModel : WebForm<IBlankPopFormProvider>
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public BlankPopFormModel(string name, ScopeCode scope)
            : base(name, scope) { }

        #region 事件处理
        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                // The stored check entity infos are cleared and the module tab info is written
                // before the window message is sent, so both are in place when it goes out.
                HttpContext.Current.Session["CheckEntityInfos"] = null;
                ModuleInitPara.SetModuleTabInfo(this);
                //窗口定义
                var url = "~/Modules/Formula/DataCheck/DataCheckManager.ascx";
                WebWindowDefine win = new WebWindowDefine("", ResolveControlUrl(url), true);
                win.Width = 725;
                win.Height = 517;
                win.Resizable = true;
                Domain.UserState["CreateType"] = 0;
                SendMessage(new MSGWindowOpen(win));
            }

        }
        #endregion

        public override void Command() { }
    }
}
