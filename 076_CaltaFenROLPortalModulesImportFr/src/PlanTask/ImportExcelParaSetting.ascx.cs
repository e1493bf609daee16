/*
 * Code-behind of the settings control: sets the module's JavaScript base URL and, on first load,
 * reads planTaskID. int.Parse turns "007" into "7" and throws FormatException on non-numeric text.
 */
using System;
using CaltaFen.ROL.UI.Controls.View;
using Portal.API;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.PlanTask
{
    public partial class ImportExcelParaSetting : Module
    {
        protected WebFormControl WebFormControl1;
        public string BaseJsUrl { get; set; }
        public string PlanTaskId { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseJsUrl = ResolveUrl("~/Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/PlanTask/JS/");
            if (!IsPostBack && Request.QueryString["planTaskID"] != null)
            {
                PlanTaskId = int.Parse(Request.QueryString["planTaskID"]).ToString();
            }

        }
    }
}
