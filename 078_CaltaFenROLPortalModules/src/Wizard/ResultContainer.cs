/*
 * Code-behind of the result container control that uses ResultContainerModel. On every load it
 * copies the Domain and TaskId query values and resolves the PastDataQuery module path into
 * BaseUrl.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Assemblies.BLL;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions.Basic;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    [UsingModels(typeof(ResultContainerModel))]
    public class ResultContainer : ModelUserControl
    {
        protected WebFormControl ResultContainer1;

        #region 属性
        public string Domain { get; set; }
        public string BaseUrl { get; set; }
        public string TaskId { get; set; }
        #endregion

        #region 其他方法
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["Domain"] != null)
            {
                // The Domain query value goes to the inner control's Domains, not to this
                // control's Domain property. A missing key leaves the old values unchanged.
                ResultContainer1.Domains = Server.UrlDecode(Request.QueryString["Domain"]) ?? "";
            }
            if (Request.QueryString["TaskId"] != null)
            {
                TaskId = Server.UrlDecode(Request.QueryString["TaskId"]) ?? "";
            }
            BaseUrl = ResolveUrl("~/Modules/DataInput/PastDataQuery/");
        }
        #endregion
    }
}
