/*
 * Sets up the formula mapping module on its first load, following the form mapping pattern but
 * using settings from BaseMappingConst.FormulaMappingConst. It resolves the model name and domain,
 * then sets type names, the script base URL and command names. It configures three children with
 * the same Domain: the mapping grid, a formula scheme list, and a form tree, with model names from
 * FormulaMappingConst and FormulaArgConst.
 */
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.FormulaMapping;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping.FormulaMapping
{
    /// <summary>
    /// 公式匹配
    /// </summary>
    [UsingModelsAttribute(typeof(FormulaSchemeList), typeof(FormulaMappingModel))]
    public class FormulaMapping : global::Portal.API.Module
    {
        protected WebListControl FormulaScheme;
        protected FormTree FormFormTree1;
        protected MappingTable FormMappingTable1;

        /// <summary>
        /// Public accessor for the formula-mapping settings; every settings lookup in Page_Load
        /// goes through it.
        /// </summary>
        public CaltaFen.ROL.UI.Common.Mapping.EntityMapping.BaseMappingConst FormulaMappingConst
        {
            get
            {
                return BaseMappingConst.FormulaMappingConst;
            }
        }
        protected string BaseJs { get; set; }
        protected string ClientType { get; set; }
        protected string ModelName { get; set; }
        protected string ModelType { get; set; }
        protected string ProviderType { get; set; }
        public string Domain { get; set; }
        protected string CmdClearAll { get; set; }
        protected string CmdInputFile { get; set; }
        protected string CmdOutputFile { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                // The query string wins over any preset ModelName; only Domain keeps a preset
                // value.
                if (!string.IsNullOrEmpty(Request.QueryString["ModelName"]))
                {
                    this.ModelName = Request.QueryString["ModelName"];
                }
                else
                {
                    this.ModelName = FormulaMappingConst.ModelName;
                }

                if (string.IsNullOrEmpty(Domain))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["Domain"]))
                    {
                        Domain = Request.QueryString["Domain"];
                    }
                    else
                    {
                        Domain = "Client";
                    }
                }
                ModelType = typeof(FormulaMappingModel).FullName;
                ProviderType = typeof(CaltaFen.ROL.UI.Common.Mapping.FormulaMapping.IFormulaMappingProvider).FullName;
                BaseJs = base.ResolveUrl(FormulaMappingConst.BaseUrl);

                this.CmdClearAll = "ClearAllMapping";
                this.CmdInputFile = "InputFile";
                this.CmdOutputFile = "OutputFile";
                ClientType = FormulaMappingConst.ClientModelName;
                // No ModuleCallType is set for this grid, so MappingTable can take it only from
                // its own query string.
                FormMappingTable1.ModelName = FormulaMappingConst.GetTableGridName();
                FormMappingTable1.ModelType = typeof(FormulaMappingGridModel).FullName;
                FormMappingTable1.ProviderType = typeof(CaltaFen.ROL.UI.Controls.Grid.IGridProvider).FullName;
                FormMappingTable1.ClientType = "CaltaFen.ROL.UI.Controls.Grid.IGridModel";
                FormMappingTable1.Domain = Domain;

                // Like FormTreeDataSet, the list control takes the domain through a property named
                // Domains.
                FormulaScheme.Domains = Domain;
                FormulaScheme.ModelName = FormulaArgConst.GetFormulaSchemeListName();
                FormulaScheme.ModelType = typeof(FormulaSchemeList).FullName;
                FormulaScheme.ProviderType = typeof(CaltaFen.ROL.UI.Controls.IWebListProvider).FullName;
                // Set here so FormTree's own Page_Load, which runs after this one, finds ModelName
                // filled and skips its query string and default.
                FormFormTree1.ModelName = FormulaArgConst.GetFormTreeModelName();
                FormFormTree1.Domain = Domain;
            }
        }
    }
}
