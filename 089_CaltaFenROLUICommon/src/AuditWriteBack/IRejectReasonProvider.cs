/*
 * Provider contract for the reject-reason form, implemented by RejectReasonProvider. It carries an
 * entity key, and assigning SetErrorFmlsInfo runs the client script onSetErrorFmlsInfo with the
 * value.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    [ModelProvider(typeof(RejectReasonProvider))]
    public interface IRejectReasonProvider : IWebFormProvider
    {
        string EntityKey { get; set; }

        /// <summary>
        /// 设置有错调整公式信息
        /// </summary>
        [Model.Common.ModelScriptSetter("this.onSetErrorFmlsInfo(value);")]
        string SetErrorFmlsInfo { set; }
    }
}
