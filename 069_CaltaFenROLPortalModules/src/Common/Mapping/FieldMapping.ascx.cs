/*
 * Sets up the field mapping module on its first load. ModelName, Domain, BaseUrl, ModelType and
 * ProviderType each keep any value already assigned; otherwise they take the query string where
 * one applies, and otherwise a fixed default. The method then configures three child controls (a
 * mapping grid, a tab chooser and a form tree) with model names from FieldMappingConst and the
 * same Domain, and sets the command names. Nothing here runs on postbacks, so these properties are
 * filled only on the first request.
 */
using CaltaFen.ROL.UI.Common.Mapping.FieldMapping;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    /// <summary>
    /// 指标映射模块
    /// </summary>
    [UsingModelsAttribute(typeof(CaltaFen.ROL.UI.Common.Mapping.FieldMappingModel))]
    public class FieldMapping : global::Portal.API.Module
    {
        /// <summary>
        /// Child controls. A parent's Load fires before its children's, so the values set here are
        /// in place when each child's own Page_Load checks for empty properties.
        /// </summary>
        protected FormTree FieldFormTree1;
        protected Tab.TabChoose FieldTabChoose1;
        protected MappingTable FieldMappingTable1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(this.ModelName))
                {
                    // An empty query value counts as missing and falls through to the default.
                    if (!string.IsNullOrEmpty(Request.QueryString["ModelName"]))
                    {
                        this.ModelName = Request.QueryString["ModelName"];
                    }
                    else
                    {
                        this.ModelName = "FieldMappingSModel";
                    }
                }
                if (string.IsNullOrEmpty(this.Domain))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["Domain"]))
                    {
                        this.Domain = Request.QueryString["Domain"];
                    }
                    else
                    {
                        this.Domain = "Client";
                    }
                }
                if (string.IsNullOrEmpty(this.BaseUrl))
                {
                    this.BaseUrl = ResolveUrl("~/Modules/Common/Mapping/FieldMapping/");
                }
                if (string.IsNullOrEmpty(this.ModelType))
                {
                    this.ModelType = typeof(CaltaFen.ROL.UI.Common.Mapping.FieldMappingModel).FullName;
                }
                if (string.IsNullOrEmpty(this.ProviderType))
                {
                    this.ProviderType = typeof(CaltaFen.ROL.UI.Common.Mapping.IFieldMappingProvider).FullName;
                }
                // The grid gets a fixed model type and provider; only its model name comes from
                // FieldMappingConst.
                FieldMappingTable1.ModelName = FieldMappingConst.GetFieldJqrnGridModelName();
                FieldMappingTable1.ModelType = typeof(FieldMappingGridModel).FullName;
                FieldMappingTable1.ProviderType = typeof(CaltaFen.ROL.UI.Controls.Grid.IGridProvider).FullName;
                FieldMappingTable1.ClientType = "CaltaFen.ROL.UI.Controls.Grid.IGridModel";
                // All three children share this module's Domain, whichever source supplied it.
                FieldMappingTable1.Domain = this.Domain;
                FieldTabChoose1.ModelName = FieldMappingConst.GetFieldTabModelName();
                FieldTabChoose1.Domain = this.Domain;
                FieldFormTree1.ModelName = FieldMappingConst.GetFieldTreeModelName();
                FieldFormTree1.Domain = this.Domain;

                this.CmdClearAll = "ClearAllMapping";
                this.CmdInputFile = "InputFile";
                this.CmdOutputFile = "OutputFile";
                this.MappingUrl = ResolveUrl("~/Modules/Common/Mapping/");
            }
        }
        protected string BaseUrl { get; set; }
        protected string MappingUrl { get; set; }
        protected string ModelName { get; set; }
        protected string ModelType { get; set; }
        protected string ProviderType { get; set; }
        /// <summary>
        /// Public, unlike most members here, so a hosting control can set the domain before this
        /// Page_Load applies its fallbacks.
        /// </summary>
        public string Domain { get; set; }
        /// <summary>
        /// Fixed at construction; Page_Load never changes it.
        /// </summary>
        protected string ClientType = "Client_FieldMappingModel";
        protected string CmdClearAll { get; set; }
        protected string CmdInputFile { get; set; }
        protected string CmdOutputFile { get; set; }
    }

}
