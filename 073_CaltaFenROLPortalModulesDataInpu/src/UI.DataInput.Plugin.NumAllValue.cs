/*
 * Declares the provider interface for statistics over a set of values, with maximum, minimum,
 * mean, total and count all held as strings.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;


namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [ModelProvider(typeof(DataInuptMeanProvider))]
    public interface IDataInuptMeanProvider : IWebFormProvider
    {
        string MaxValue { get; set; }
        string MinValue { get; set; }
        string MeanValue { get; set; }
        string TotalValue { get; set; }
        string CountValue { get; set; }
        /// <summary>
        /// This property is write-only, and because its script has no guard, onSetAllValue runs
        /// even for null.
        /// </summary>
        [ModelScriptSetter("this.onSetAllValue(value);")]
        string[] AllValue { set; }
    }
}
