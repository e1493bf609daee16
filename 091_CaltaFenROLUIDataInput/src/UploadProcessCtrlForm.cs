/*
 * Drives the upload progress page. On first load it shows a notice asking the user to wait and not
 * refresh or close the browser. On the Excute command it sends an AutoExcuteUpload message
 * carrying the scheme id. When an UploadFinish message arrives, it raises a completion alert
 * through the provider.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;
using System.Web;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.Nep.Util;
using CaltaFen.Nep.Expression;

using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.UI.DataInput
{
    [ModelAttribute()]
    public class UploadProcessCtrlForm:WebForm<IUploadProcessCtrlProvider>
    {
        public UploadProcessCtrlForm(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            // The handler is registered on every load, postbacks included, before the first-load
            // message is set.
            Register<DataInput.MSG.UploadFinish>(OnUploadFinish);    
            if (!IsPostBack)
            {
                Provider.ShowMessage = "您当前的任务已经" + ROL.StaticNames.StaticName.Upload + "成功！由于您是最后一个执行"
                    + ROL.StaticNames.StaticName.Upload + "的子任务，系统将自动触发总任务的运算审核指令，在该界面点击【确定】后请不要再刷新页面"
                    + "同时不要强制关闭浏览器，耐心等待，以免出现问题影响总任务流转！";
            }
           
        }

        public override void Command()
        {
            if (Provider.CommandName == "Excute")
            {
                // An empty SchemeId becomes 0, while a non-numeric one makes Convert.ToInt32 throw
                // FormatException.
                SendMessage(new AutoExcuteUpload(string.IsNullOrEmpty(Provider.SchemeId) ? 0 : Convert.ToInt32(Provider.SchemeId)));
            }
        }


        /// <summary>
        /// 接收上报后台结束的消息后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnUploadFinish(object sender, CaltaFen.ROL.UI.DataInput.MSG.UploadFinish msg)
        {
            Provider.AlertMsg = "完成，感谢耐心的等待！谢谢";
        }
    }
}
