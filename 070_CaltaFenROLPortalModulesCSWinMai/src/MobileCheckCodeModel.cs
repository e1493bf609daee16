/*
 * Sends a check code by text message to the user named in the Provider. It returns the hashed code
 * under CheckCode and a status message under AlertMsg.
 */
using System;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.Portal.Modules.CSWinMain;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class MobileCheckCodeModel : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "SendCheckCode":
                    SendCheckCode();
                    break;
            }
        }

        private void SendCheckCode()
        {
            string userName = this.Provider["UserName"] as string;
            // An empty or non-string UserName stops here with only AlertMsg set, leaving CheckCode
            // untouched.
            if (String.IsNullOrEmpty(userName))
            {
                this.Provider["AlertMsg"] = "用户名不能为空。";
                return;
            }
            string message;
            string code = CheckCodeCommon.GetMobileCheckCode(userName, out message);
            this.Provider["CheckCode"] = code;
            this.Provider["AlertMsg"] = message;
        }
    }
}
