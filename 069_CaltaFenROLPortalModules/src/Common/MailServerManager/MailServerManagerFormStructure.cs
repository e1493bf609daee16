/*
 * Declares the client-visible provider contract for the mail server form. Setting SuccessTag,
 * ErrorTag or Info on the server calls the client functions named in their setter attributes.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.Common.MailServerManager
{
    public partial class MailServerManager
    {
        /// <summary>
        /// 参数设置　form控件Provider接口
        /// </summary>
        [ModelProvider(typeof(MailServerManagerFormProvider))]
        public interface IMailServerManagerFormProvider : IWebFormProvider
        {
            /// <summary>
            /// Id
            /// </summary>
            string Id { get; set; }
            /// <summary>
            /// 邮件服务器
            /// </summary>
            string ServerName { get; set; }
            /// <summary>
            /// 端口
            /// </summary>
            string ServerPort { get; set; }
            /// <summary>
            /// 邮件账户
            /// </summary>
            string Name { get; set; }
            /// <summary>
            /// 密码
            /// </summary>
            string PassWrod { get; set; }
            /// <summary>
            /// success标示
            /// </summary>
            [ModelScriptSetter("this.onSuccess(value);")]
            bool SuccessTag { get; set; }

            /// <summary>
            /// Each assignment calls the client onError with the message.
            /// </summary>
            [ModelScriptSetter("this.onError(value);")]
            string ErrorTag { get; set; }


            /// <summary>
            /// Set-only: the server pushes prompts to onAlert and never reads them back.
            /// </summary>
            [ModelScriptSetter("this.onAlert(value);")]
            string Info { set; }

        }
    }
}
