/*
 * Edits the mail server settings stored as record 1. MailServerManagerFormModel fills the form
 * from that record on first load. On submit it checks the fields, sends a test mail to the account
 * through SmtpClient, and saves only if the send succeeds: it inserts when Id is 0 and updates
 * otherwise. The UpdateTempLate command opens the template editor in a modal window by message.
 * Outcomes go back through SuccessTag, ErrorTag and Info.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.Library.Mail;
 
using CaltaFen.Framework;
using System.Net.Mail;
namespace CaltaFen.ROL.Portal.Modules.Common.MailServerManager
{
    [UsingModels(
       typeof(CaltaFen.ROL.ModelDefine.CheckCal.Check.Model.ManagerForm),
       typeof(MailServerManagerFormModel) )]
    public partial class MailServerManager : Module
    {
        /// <summary>
        /// Theme folder URL, built in Page_Load.
        /// </summary>
        protected string BaseUrl = "";
        protected int showWidth = 50;
        protected string JsFileAddress = null;

        protected System.Web.UI.HtmlControls.HtmlGenericControl TempLateBottom;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Leaves out a root application path so the URL never starts with two slashes:
            // application /app with theme T gives /app/App_Themes/T/, and a root application gives
            // /App_Themes/T/.
            BaseUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/App_Themes/" + ThemeSetting.CurrentTheme.Name + "/";
            JsFileAddress = ResolveUrl("~/Modules/Common/MailServerManager/js/MailServerManage.js");
        }

        #region  录入表单

        /// <summary>
        /// 参数设置　form控件Provider类
        /// </summary>
        public class MailServerManagerFormProvider : WebFromProvider, IMailServerManagerFormProvider
        {
            /// <summary>
            /// Id
            /// </summary>
            public string Id { get; set; }
            /// <summary>
            /// 邮件服务器
            /// </summary>
            public string ServerName { get; set; }
            /// <summary>
            /// 端口
            /// </summary>
            public string ServerPort { get; set; }
            /// <summary>
            /// 邮件账户
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 密码
            /// </summary>
            public string PassWrod { get; set; }
            /// <summary>
            /// success标示
            /// </summary>
            public bool SuccessTag { get; set; }

            /// <summary>
            /// Receives exception messages and the save or test-mail failure texts.
            /// </summary>
            public string ErrorTag { get; set; }

            /// <summary>
            /// Receives prompts about incomplete input.
            /// </summary>
            public string Info { set; get; }

        }
        /// <summary>
        /// 参数设置　form控件模型类
        /// </summary>
        [Model]
        public class MailServerManagerFormModel : WebForm<IMailServerManagerFormProvider>
        {
            public MailServerManagerFormModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }
            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    MailServerManage mailServerManage = new MailServerManage();
                    MailServer mailServerModel = null;
                    // Only record 1 is read, and its password is not copied into the form.
                    mailServerModel = mailServerManage.FindById(1);
                    if (mailServerModel != null)
                    {
                        Provider.Id = mailServerModel.Id.ToString();
                        Provider.ServerName = mailServerModel.ServerName;
                        Provider.ServerPort = mailServerModel.ServerPort.ToString();
                        Provider.Name = mailServerModel.Name;
                    }
                    else
                    {
                        // Id 0 marks that no record exists yet; submit then requires a password,
                        // and SetMailServer inserts instead of updating.
                        Provider.Id = "0";
                    }
                }
            }

            /// <summary>
            /// 提交邮件服务器设置
            /// </summary>
            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    case "submit":
                        {
                            try
                            {
                                // The password may be blank when a record exists, because
                                // SetMailServer then reuses the stored one.
                                if (string.IsNullOrEmpty(Provider.ServerName) || string.IsNullOrEmpty(Provider.ServerPort) || string.IsNullOrEmpty(Provider.Name) || (string.IsNullOrEmpty(Provider.PassWrod) && Provider.Id == "0"))
                                {
                                    Provider.Info = "请确认全部信息填写完整！";
                                    return;
                                }
                                SetMailServer();
                            }
                            catch (Exception ex)
                            {
                                // Any exception during saving, such as a non-numeric port failing
                                // Convert.ToInt32, is shown through ErrorTag.
                                Provider.ErrorTag = ex.Message;
                            }
                            break;
                        }
                    case "UpdateTempLate":
                        {
                            // Opens MailTempLate.ascx in a full-screen modal window of 600 by 400
                            // through MSGWindowOpen; this command saves nothing.
                            WebWindowDefine webWindowDefine = new WebWindowDefine();
                            webWindowDefine.Title = "修改模板";
                            webWindowDefine.Name = "修改模板";
                            string _Url = "~/Modules/Common/MailServerManager/MailTempLate.ascx";
                            webWindowDefine.Url = ResolveControlUrl(_Url);
                            webWindowDefine.Height = 400;
                            webWindowDefine.Width = 600;
                            webWindowDefine.FullScreen = true;
                            webWindowDefine.Modal = true;
                            SendMessage(new MSGWindowOpen(webWindowDefine));
                        }
                        break;
                }
            }
            /// <summary>
            /// 保存邮件服务器设置
            /// </summary>
            private void SetMailServer()
            {
                MailServerManage mailServerManage = new MailServerManage();
                MailServer mailServerModel = new MailServer();
                mailServerModel.ServerName = Provider.ServerName;
                mailServerModel.ServerPort = Convert.ToInt32(Provider.ServerPort);
                mailServerModel.Name = Provider.Name;
                string password = Provider.PassWrod;
                // A blank password falls back to the one stored in record 1; if that is missing
                // too, the user is prompted and nothing is sent or saved.
                if (string.IsNullOrEmpty(password))
                {
                    MailServer storedServer = mailServerManage.FindById(1);
                    password = storedServer != null ? storedServer.PassWord : null;
                    if (string.IsNullOrEmpty(password))
                    {
                        Provider.Info = "请确认全部信息填写完整！";
                        return;
                    }
                }
                mailServerModel.PassWord = password;
                #region 发送邮件赋值
                SmtpClient smtpClient = new SmtpClient()
                {
                    Host = mailServerModel.ServerName,
                    Port = mailServerModel.ServerPort,
                    EnableSsl = mailServerModel.ServerName.ToLower().IndexOf("gmail.com") > 0 || mailServerModel.ServerName.ToLower().IndexOf("live.com") > 0 ? true : false
                };
                CaltaFen.Library.Mail.MailMessage mailMessage = new CaltaFen.Library.Mail.MailMessage(smtpClient, new System.Net.Mail.MailMessage())
                {
                    FromAddress = mailServerModel.Name,
                    UserName = mailServerModel.Name,
                    Password = mailServerModel.PassWord,
                };
                mailMessage.Subject = "邮件服务器设置成功";
                // The test mail goes from the account to itself, and the account name serves as
                // both address and user name.
                mailMessage.AddToAddress(mailServerModel.Name);

                // Saving happens only after the test send succeeds, so settings that cannot send
                // mail are never stored.
                if (mailMessage.Send(mailServerModel.Name, mailServerModel.PassWord))
                {
                    // OnLoad sets Id from whether record 1 exists, and that choice decides between
                    // update and insert.
                    if (Provider.Id != "0")
                    {
                        if (mailServerManage.UpdateMailServers(mailServerModel))
                        {
                            Provider.SuccessTag = true;
                        }
                        else
                        {
                            Provider.ErrorTag = "邮件服务器设置失败！";
                        }
                    }
                    else
                    {
                        if (mailServerManage.InsertMailServers(mailServerModel))
                        {
                            Provider.SuccessTag = true;
                        }
                        else
                        {
                            Provider.ErrorTag = "邮件服务器设置失败！";
                        }
                    }
                }
                else
                {
                    Provider.ErrorTag = "邮件服务器设置不正确，请重新配置！";
                }
                #endregion
            }
        }
        #endregion
    }
}
