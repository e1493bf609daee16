/*
 * Declares the client-visible provider contract for the template form. ErrorTag, Info and Result
 * call the client functions named in their setter attributes.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.Common.MailServerManager
{
    public partial class MailTempLate
    {
        /// <summary>
        /// 参数设置　form控件Provider接口
        /// </summary>
        [ModelProvider(typeof(MailTempLateFormProvider))]
        public interface IMailTempLateFormProvider : IWebFormProvider
        {
            /// <summary>
            /// Id
            /// </summary>
            string Id { get; set; }
            /// <summary>
            /// 邮件标题
            /// </summary>
            string MailTitle { get; set; }
            /// <summary>
            /// 模板
            /// </summary>
            string TempLate { get; set; }      
            [ModelScriptSetter("this.onError(value);")]
            string ErrorTag { get; set; }       
            [ModelScriptSetter("this.onAlert(value);")]
            string Info { set; }
            /// <summary>
            /// Each assignment calls the client ReciveResult with the save outcome.
            /// </summary>
            [ModelScriptSetter("this.ReciveResult(value);")]
            bool Result { set; get; }

        }
    }
}
