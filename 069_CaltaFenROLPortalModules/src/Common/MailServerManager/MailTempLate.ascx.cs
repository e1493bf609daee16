/*
 * Edits the mail template stored with mail server record 1. Page_Load puts the stored template
 * into the FCKeditor on first load. The form model loads the mail title, or reports that no server
 * is set up. The SaveTempLate command checks the title and template, saves them through
 * UpdateMailTemplate and reports the outcome through Result.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Library.Mail;
using FredCK.FCKeditorV2;

namespace CaltaFen.ROL.Portal.Modules.Common.MailServerManager
{
    [UsingModels(
       typeof(MailTempLateFormModel)
      )]
    public partial class MailTempLate : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        protected FCKeditor fckTempLate;
        protected string _baseCssUrl = "";
        protected string _jsFileAddress = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            _jsFileAddress = ResolveUrl("~/Modules/Common/MailServerManager/js/MailTempLate.js");
            // Leaves out a root application path, so /app with theme T gives /app/App_Themes/T/
            // and a root application gives /App_Themes/T/.
            _baseCssUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/App_Themes/" + ThemeSetting.CurrentTheme.Name + "/";
            if (!IsPostBack)
            {
                MailServerManage mailServerManage = new MailServerManage();
                MailServer mailServerModel = null;
                mailServerModel = mailServerManage.FindById(1);
                if (mailServerModel != null)
                {
                    // The template goes into the editor control directly, not through the
                    // provider.
                    fckTempLate.Value = mailServerModel.Template;
                }
            }
        }

        #region  录入表单

        /// <summary>
        /// 参数设置　form控件Provider类
        /// </summary>
        public class MailTempLateFormProvider : WebFromProvider, IMailTempLateFormProvider
        {
            /// <summary>
            /// Id
            /// </summary>
            public string Id { get; set; }
            /// <summary>
            /// 邮件标题
            /// </summary>
            public string MailTitle { get; set; }
            /// <summary>
            /// 模板
            /// </summary>
            public string TempLate { get; set; }

            public string ErrorTag { get; set; }

            public string Info { set; get; }

            public bool Result { set; get; }
        }
        /// <summary>
        /// 参数设置　form控件模型类
        /// </summary>
        [Model]
        public class MailTempLateFormModel : WebForm<IMailTempLateFormProvider>
        {
            public MailTempLateFormModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }
            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    MailServerManage mailServerManage = new MailServerManage();
                    MailServer mailServerModel = null;
                    mailServerModel = mailServerManage.FindById(1);
                    if (mailServerModel != null)
                    {
                        Provider.Id = mailServerModel.Id.ToString();
                        Provider.MailTitle = mailServerModel.MailTitle;
                    }
                    else
                    {
                        // Without a stored server record only this error is sent; Id and MailTitle
                        // stay unset.
                        Provider.ErrorTag = "请先配置好SMTP邮件服务器";
                    }

                }
            }

            /// <summary>
            /// 保存邮件模板
            /// </summary>
            public override void Command()
            {
                if (Provider.CommandName == "SaveTempLate")
                {

                    try
                    {

                        // Title and template must both be non-empty; otherwise only a prompt is
                        // sent and Result is not set.
                        if (string.IsNullOrEmpty(Provider.MailTitle) || string.IsNullOrEmpty(Provider.TempLate))
                        {
                            Provider.Info = "请确认全部信息填写完整！";
                            return;
                        }
                        SetTempLate();
                    }
                    catch (Exception)
                    {
                        // Any exception reports Result as false, without a message.
                        Provider.Result = false;
                    }
                }
            }

            private void SetTempLate()
            {
                MailServerManage mailServerManage = new MailServerManage();
                // The MailServer passed to UpdateMailTemplate carries only the title and template;
                // its Id is not set here.
                MailServer mailServerModel = new MailServer();
                mailServerModel.MailTitle = Provider.MailTitle;
                mailServerModel.Template = Provider.TempLate;

                // Result follows the update's return value.
                if (mailServerManage.UpdateMailTemplate(mailServerModel))
                {
                    Provider.Result = true;
                }
                else
                {
                    Provider.Result = false;
                }
            }
        }
        #endregion
    }

}
