/*
 * Dialog model that, on its first non-postback load, asks the check factory for the check-result
 * page URL. It then opens that page full screen and resizable through a window-open message.
 * Command does nothing.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Web;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// 对话框模型
    /// </summary>
    [Model]
    public class ResultPopFormModel : WebForm<IResultPopFormProvider>, ICommand
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public ResultPopFormModel(string name, ScopeCode scope)
            : base(name, scope) { }

        #region 事件处理

        public override void OnLoad(HttpContext context)
        {
            // Postbacks return here. The braced block that follows is a plain block, so it runs
            // only on the first load.
            if (IsPostBack) { return; }
            {
                var url = FmlCheck.CheckBusiness.CheckFactory.GetCheckResultInstance().GetCheckResultUrl(true, true, default(FmlCheck.CheckBusiness.WriteBackButtonStyle), true);
                WebWindowDefine win = new WebWindowDefine("", ResolveControlUrl(url), true);
                win.FullScreen = true;
                win.Resizable = true;
                Domain.UserState["CreateType"] = 0;
                SendMessage(new MSGWindowOpen(win));
            }
        }
        #endregion

        public override void Command()
        {
        }
    }
}
