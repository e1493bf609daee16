/*
 * Contract of the pop-up window provider, tied to PopWindowProvider and also carrying IModulePara.
 */
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    /// <summary>
    /// A truthy value passed to warning goes to the client's onWarning.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProviderAttribute(typeof(CaltaFen.ROL.Portal.Modules.Wizard.PopWindowProvider))]
    public interface IPopWindowProvider : IWebFormProvider, IModulePara
    {
        /// <summary>
        /// 弹出警告框
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onWarning(value);")]
        string warning { set; }
    }
}
