/*
 * Code-behind for the export option control. On the first load only, it URL-decodes the Domains
 * query value into ExDomainsName; a missing parameter or a postback leaves the property unset.
 * ExportOptionForm is named as its model through UsingModels.
 */
using System;
using System.Web.UI;
using Portal.API;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Common.Encode;
using System.Web;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass;
using CaltaFen.ROL.UI.Common.Tree;
using CaltaFen.Nep;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Common.FormSelect;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport
{
    [UsingModels(typeof(ExportOptionForm))]
    public partial class ExportOption : ModelUserControl
    {
        /// <summary>
        /// 可导出域
        /// </summary>
        public string ExDomainsName { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["Domains"] != null)
                {
                    ExDomainsName = Server.UrlDecode(Request.QueryString["Domains"]);
                }
            }
        }
    }
}
