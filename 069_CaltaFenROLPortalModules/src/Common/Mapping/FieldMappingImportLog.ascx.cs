/*
 * On the first load, fills the properties of the mapping import log form. It sets a fixed model
 * name, type names and entry name, and reads Domain, GuidInfo and MappingType from the query
 * string.
 */
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.FieldMapping;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    /// <summary>
    /// 映射日志的窗体
    /// </summary>
    [UsingModelsAttribute(typeof(MappingImportLogModel))]
    public class FieldMappingImportLog : global::Portal.API.Module
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Always this fixed name; unlike the other mapping modules, no query string value
                // can override it.
                this.ModelName = "FieldMappingImportLogModel";
                if (!string.IsNullOrEmpty(Request.QueryString["Domain"]))
                {
                    this.Domain = Request.QueryString["Domain"];
                }
                else
                {
                    this.Domain = "Client";
                }
                if (!string.IsNullOrEmpty(Request.QueryString["GuidInfo"]))
                {
                    this.GuidInfo = Request.QueryString["GuidInfo"];
                }
                else
                {
                    // A missing GuidInfo becomes an empty string, not null.
                    this.GuidInfo = string.Empty;
                }
                if (!string.IsNullOrEmpty(Request.QueryString["Type"]))
                {
                    // Without a Type parameter, MappingType is left unset, with no default.
                    this.MappingType = Request.QueryString["Type"];
                }
                this.ModelType = typeof(MappingImportLogModel).FullName;
                this.ProviderType = typeof(IImportLogProvider).FullName;
                this.BaseJs = ResolveUrl("~/Modules/Common/Mapping/FieldMapping/");
                this.EntryName = "FieldMappingImportEntry";
            }
        }
        protected string MappingType { get; set; }
        protected string GuidInfo { get; set; }
        protected string BaseJs { get; set; }
        protected string ModelName { get; set; }
        protected string ModelType { get; set; }
        protected string ProviderType { get; set; }
        protected string Domain { get; set; }
        protected string EntryName { get; set; }
        /// <summary>
        /// Fixed client type name, never changed by Page_Load.
        /// </summary>
        protected string ClientType = "Client_FieldMappingImportLog";
    }
}
