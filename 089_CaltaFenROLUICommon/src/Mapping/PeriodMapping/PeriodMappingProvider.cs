using System.Web;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;

using FormData= CaltaFen.ROL.UI.Controls.Grid.FormData;

namespace CaltaFen.ROL.UI.Common.Mapping.PeriodMapping
{
    /// <summary>
    /// 时期映射表视图数据源API
    /// </summary>
    public class PeriodMappingProvider : WebFromProvider, IPeriodMappingProvider
    {

        /// <summary>
        /// alert
        /// </summary>
        public string AlertMessage { get; set; }
    }
}
