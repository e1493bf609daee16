/*
 * Code-behind for a user control bound to DataInuptChartModel; on every load, postbacks included,
 * it resolves an application-relative paging path into CurPath.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [UsingModels(typeof(DataInuptChartModel))]
    public class DataInuptChart : ModelUserControl
    {
        protected string CurPath { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // ResolveUrl turns the leading ~ into a path from the application root.
            CurPath = ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/Paging");
        }
    }
}
