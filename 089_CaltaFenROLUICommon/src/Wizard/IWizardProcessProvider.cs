/*
 * Provider tied to WizardProcessProvider with three write-only members that are forwarded to
 * client script. Each setter script runs only for a truthy value, so setting HideProcess to false
 * never calls OnHideProcess.
 */
using CaltaFen.ROL.UI.Controls;
using System.Web.UI;
using CaltaFen.Csweb.Base;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    [ModelProvider(typeof(WizardProcessProvider))]
    public interface IWizardProcessProvider : IWebFormProvider
    {
    #region 属性
        [ModelScriptSetter("if(value) this.OnAlertMessage(value);")]
        string AlertMessage { set; }

        [ModelScriptSetter("if(value) this.OnUpdateProcess(value);")]
        string UpdateProcess { set; }

        [ModelScriptSetter("if(value) this.OnHideProcess(value);")]
        bool HideProcess { set; }
    #endregion 属性
    }
}
