/*
 * Holds the formula information text for the view-formula form as a plain get/set value with no
 * client script attached.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    /// <summary>
    /// “查看公式”的Provider
    /// </summary>
    [ModelProvider(typeof(ShowAnalDetailFormProvider))]
    public interface IShowAnalDetailFormProvider : IWebFormProvider
    {
        string FormulasInfo
        {get;set;}
    }
}
