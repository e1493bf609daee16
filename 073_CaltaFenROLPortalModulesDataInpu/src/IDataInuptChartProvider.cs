/*
 * Declares the chart control's provider interface, which the ModelProvider attribute binds to
 * DataInuptChartProvider. It holds two flags that choose whether row-direction data or the other
 * direction serves as the chart axis.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;

using CaltaFen.ROL.BLL;


using CaltaFen.ROL.DataAccess;
using System.Web.UI.DataVisualization.Charting;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Common;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [ModelProvider(typeof(DataInuptChartProvider))]
    public interface IDataInuptChartProvider : IWebFormProvider
    {
        bool RowDirDataIsAxis { get; set; }

        bool NoRowDirDataIsAxis { get; set; }
    }

}
