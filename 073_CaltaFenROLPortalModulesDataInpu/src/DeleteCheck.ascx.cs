/*
 * Confirmation dialog shown before deleting data, covering linked data such as workflow. On first
 * load the model copies ObjectId, MessageId, CheckInfo and ObjectIds from the domain's UserState
 * into its provider. When the user confirms with "ok", it sends an MSGDeleteChecked carrying that
 * message Id and the object ids.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.WorkFlow;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.Portal.Modules.RoleManage.MSG;
using CaltaFen.Nep.Extensions;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 删除数据时，确认是否同时连接相关删除数据（包括工作流）
    /// </summary>

    [UsingModels(typeof(WebFormControl1Model))]
    public partial class DeleteCheck : ModelUserControl
    {
        protected CaltaFen.ROL.UI.Controls.View.WebFormControl WebFormControl1;

        protected void Page_Load(object sender, EventArgs e)
        { 
            
        }

      

        #region WebFormControl1

        /// <summary>
        /// Values the dialog carries from UserState into the confirmation message.
        /// </summary>
        [ModelProvider(typeof(WebFormControl1Provider))]
        public interface IWebFormControl1Provider:IWebFormProvider
        {
            int ObjectId { get; set; }
            List<int> ObjectIds { get; set; }
            string MessageId { get; set; }
            string CheckInfo { get; set; }
        }

        [ModelAttribute()]
        public class WebFormControl1Model:WebForm<IWebFormControl1Provider>,ICommand
        {
            public WebFormControl1Model(string name, Model.ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                // UserState is only read on the first request; on postbacks these keys are not
                // read again.
                if (!IsPostBack)
                {
                    // Each key is optional; a missing one leaves the provider property at its
                    // default, e.g. ObjectId 0 or ObjectIds null.
                    if (Domain.UserState.ContainsKey("ObjectId"))
                    {
                        // Convert.ToInt32 accepts any convertible stored value, such as a string
                        // or a long, not only a boxed int.
                        Provider.ObjectId=Convert.ToInt32( Domain.UserState["ObjectId"]);
                    }
                    if (Domain.UserState.ContainsKey("MessageId"))
                    {
                        Provider.MessageId = Domain.UserState["MessageId"].ToString();
                    }
                    if (Domain.UserState.ContainsKey("CheckInfo"))
                    {
                        Provider.CheckInfo = Domain.UserState["CheckInfo"].ToString();
                    }
                    if (Domain.UserState.ContainsKey("ObjectIds"))
                    {
                        Provider.ObjectIds = new List<int>();
                        // The stored value must be an IList, and each element is unboxed with
                        // (int), so it has to be a boxed int.
                        System.Collections.IList list = (System.Collections.IList)Domain.UserState["ObjectIds"];
                        foreach (var item in list)
                        {
                            Provider.ObjectIds.Add((int)item);
                        }
                    }
                }
            }

            public override void Command()
            {
                // Only "ok" sends the message; any other command does nothing.
                if (Provider.CommandName == "ok")
                {
                    MSGDeleteChecked mess=new MSGDeleteChecked(Provider.MessageId);
                    mess.DelectObjectId = Provider.ObjectId;
                    // Both the single id and the list are passed; ObjectIds is null when UserState
                    // had no such key on first load.
                    mess.DelectObjectIds = Provider.ObjectIds;
                    SendMessage(mess);
                }
            }
        }

        public class WebFormControl1Provider:WebFromProvider, IWebFormControl1Provider
        {
            #region IWebFormControl1Provider 成员

            public int ObjectId
            {
                get;
                set;
            }

            public List<int> ObjectIds { get; set; }

            public string MessageId
            {
                get;
                set;
            }

            public string CheckInfo
            {
                get;
                set;
            }

            #endregion
        }
        #endregion
    }
}
