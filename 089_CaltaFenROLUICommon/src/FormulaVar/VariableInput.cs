using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.FormulaVar
{
    /// <summary>
    /// 输入参变量值：在模型所在页面上打开参变量输入窗口，窗口保存后以 FormulaVarInputMsg
    /// （带回打开时的消息标志）通知打开它的模型。
    /// </summary>
    public class VariableInput : IVarInput
    {
        // value chosen here: the variable input page's address (the page itself is not in the first commit)
        private const string VariableInputUrl = "~/Modules/Common/FormulaVar/VariableInput.ascx";

        // value chosen here: the window's title
        private const string VariableInputTitle = "参变量输入";

        // value chosen here: window size in pixels
        private const int VariableInputWidth = 400;
        private const int VariableInputHeight = 300;

        public void OpenWindow(int taskid, HashSet<string> varCodes, Model.Common.Model model)
        {
            OpenWindow(taskid, varCodes, model, string.Empty);
        }

        public void OpenWindow(int taskid, HashSet<string> varCodes, Model.Common.Model model, string msgFlag)
        {
            string url = string.Format("{0}?TaskId={1}&VarCodes={2}&MsgFlag={3}", VariableInputUrl, taskid,
                HttpUtility.UrlEncode(string.Join(",", varCodes)), HttpUtility.UrlEncode(msgFlag ?? string.Empty));
            WebWindowDefine window = new WebWindowDefine(VariableInputTitle, model.ResolveControlUrl(url), true);
            window.Width = VariableInputWidth;
            window.Height = VariableInputHeight;
            model.SendMessage(new MSGWindowOpen(window));
        }
    }
}
