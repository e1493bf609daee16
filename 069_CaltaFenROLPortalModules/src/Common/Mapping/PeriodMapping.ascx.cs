/*
 * Sets up the period mapping module on its first load. The model name comes from the query string
 * or "PeriodFormModel". Domain is kept if preset, else taken from the query string or "Client".
 * Type names come through TypeUtil, and the command names and client type are fixed. Finally it
 * wires the embedded mapping grid with the period grid arguments and the same domain.
 */
using CaltaFen.ROL.UI.Common.Mapping.PeriodMapping;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    /// <summary>
    /// 时期映射
    /// </summary>
    [UsingModelsAttribute(typeof(PeriodMappingModel))]
    public class PeriodMapping : global::Portal.API.Module
    {
        protected MappingTable PeriodMappingTable;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The query string value overrides any preset ModelName.
                if (!string.IsNullOrEmpty(Request.QueryString["ModelName"]))
                {
                    this.ModelName = Request.QueryString["ModelName"];
                }
                else
                {
                    this.ModelName = "PeriodFormModel";
                }
                if (string.IsNullOrEmpty(Domain))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["Domain"]))
                    {
                        Domain = Request.QueryString["Domain"];
                    }
                    else
                    { Domain = "Client"; }
                }
                // Type names come from TypeUtil.GetTypeName here, whereas the sibling modules use
                // Type.FullName.
                ModelType = TypeUtil.GetTypeName(typeof(PeriodMappingModel));
                ProviderType = TypeUtil.GetTypeName(typeof(IPeriodMappingProvider));

                CmdClearAll = "ClearAllMapping";
                CmdInputFile = "InputFile";
                CmdOutputFile = "OutputFile";
                // Both the grid's call type and model name come from PeriodGridArguments, so
                // MappingTable's own fallbacks for these are not used.
                PeriodMappingTable.ModuleCallType = PeriodGridArguments.Type;
                PeriodMappingTable.ModelType = TypeUtil.GetTypeName(typeof(PeriodMappingGridModel));
                PeriodMappingTable.ProviderType = TypeUtil.GetTypeName(typeof(CaltaFen.ROL.UI.Controls.Grid.IGridProvider));
                PeriodMappingTable.ModelName = PeriodGridArguments.PeriodGridModelName;
                PeriodMappingTable.ClientType = "CaltaFen.ROL.UI.Controls.Grid.IGridModel";
                PeriodMappingTable.Domain = Domain;
                ClientType = "Client_PeriodMappingModel";

            }
        }
        protected string ClientType { get; set; }
        protected string ModelName { get; set; }
        protected string ModelType { get; set; }
        protected string ProviderType { get; set; }

        /// <summary>
        /// Public so a host can fix the domain before the fallbacks run.
        /// </summary>
        public string Domain { get; set; }

        protected string CmdClearAll { get; set; }
        protected string CmdInputFile { get; set; }
        protected string CmdOutputFile { get; set; }
    }
}
