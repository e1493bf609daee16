namespace CaltaFen.ROL.ModelDefine.CheckCal.CalCulate.Model
{
    using CaltaFen.ROL.UI.Common.Wizard;
    using CaltaFen.ROL.UI.Controls;
    using System.Runtime.CompilerServices;

    public class BlankCalPopWindowProvider : WebFromProvider, IBlankCalPopWindowProvider, IWebFormProvider, IModulePara
    {
        /// <summary>
        /// ModuleRef and TabRef satisfy IModulePara, which the page's module-tab setup works with.
        /// </summary>
        public string ModuleRef { get; set; }

        public string TabRef { get; set; }
    }
}
