/*
 * Drives a small rename dialog. The provider holds the old and new names plus fields that tell the
 * client to alert or close. The model fills in the old name on first load and handles the OK
 * command.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Design;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Web;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Components;
using CaltaFen.ROL.UI.Common.TreeHelper;
using CaltaFen.ROL.UI.Common;
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class ModCheckNameProvider : WebFromProvider, IModCheckNameProvider
    {
        /// <summary>
        /// 新名称
        /// </summary>
        public string txtNewName { get; set; }
        /// <summary>
        /// 旧名称
        /// </summary>
        public string txtOldName { get; set; }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public string closeWindow { get; set; }

        //弹出提示框
        public string alertMsg { get; set; }

    }
    [Model]
    public class ModCheckNameModel : WebForm<IModCheckNameProvider>
    {
        public ModCheckNameModel(string name, ScopeCode scope) : base(name, scope) { }
        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                // The old name is read from UserState and then removed, so the key must be set
                // before the dialog opens and is used only once.
                string oldName = Domain.UserState["CheckModTitleInfo"].ToString();
                Provider.txtOldName = oldName;
                Domain.UserState.Remove("CheckModTitleInfo");
            }
        }

        public override void Command()
        {
            // An empty new name keeps the dialog open with an alert. An unchanged name closes it
            // without sending MsgCheckNewName.
            if (Provider.CommandName == "onOk")
            {//保存数据
                if (string.IsNullOrEmpty(Provider.txtNewName))
                {
                    Provider.alertMsg = "请输入新名称！";
                    return;
                }
                if (Provider.txtNewName != Provider.txtOldName)
                    SendMessage(new MsgCheckNewName(Provider.txtNewName));
                Provider.closeWindow = "close";
            }
        }


    }
}
