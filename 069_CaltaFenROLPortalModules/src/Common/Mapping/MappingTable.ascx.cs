/*
 * Hosts a mapping grid; its attribute lists the field, form, formula, entity and period grid
 * models plus MappingTableGridModel. On the first load, each property keeps any value a host
 * assigned, otherwise takes the query string where one applies, otherwise a default. The hosts in
 * this document set the model name, types, client type and domain before this runs, so those
 * defaults apply only when the control is loaded without such a host.
 */
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.FieldMapping;
using CaltaFen.ROL.UI.Common.Mapping.FormMapping;
using CaltaFen.ROL.UI.Common.Mapping.FormulaMapping;
using CaltaFen.ROL.UI.Common.Mapping.PeriodMapping;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    /// <summary>
    /// Grid
    /// </summary>
    [UsingModelsAttribute(typeof(FormulaMappingGridModel), typeof(FieldMappingGridModel), typeof(FormMappingGridModel), typeof(EntityMappingGridModel), typeof(PeriodMappingGridModel), typeof(CaltaFen.ROL.UI.Common.Mapping.MappingTableGridModel))]
    public class MappingTable : global::Portal.API.Module
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // There is no default here. If neither a host nor the query string supplies it,
                // ModuleCallType stays null; of the hosts shown, only FormMapping and
                // PeriodMapping set it.
                if (string.IsNullOrEmpty(ModuleCallType))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["ModuleCallType"]))
                    {
                        ModuleCallType = Request.QueryString["ModuleCallType"];
                    }
                }
                if (string.IsNullOrEmpty(this.ModelName))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["ModelName"]))
                    {
                        this.ModelName = Request.QueryString["ModelName"];
                    }
                    else
                    {
                        this.ModelName = "MappingGridTableModel";
                    }
                }

                if (string.IsNullOrEmpty(Domain))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["Domain"]))
                    {
                        Domain = Request.QueryString["Domain"];
                    }
                    else
                    {
                        // Defaults to "Mapping", whereas the other modules default to "Client".
                        Domain = "Mapping";
                    }
                }
                if (string.IsNullOrEmpty(ModelType))
                {
                    ModelType = typeof(CaltaFen.ROL.UI.Common.Mapping.MappingTableGridModel).FullName;
                }
                if (string.IsNullOrEmpty(ProviderType))
                {
                    ProviderType = typeof(CaltaFen.ROL.UI.Controls.Grid.IGridProvider).FullName;
                }
                // None of the hosts here set BaseJs, so when embedded by them it is always
                // resolved from this path.
                if (string.IsNullOrEmpty(BaseJs))
                {
                    BaseJs = base.ResolveUrl("~/Modules/Common/Mapping/");
                }
                if (string.IsNullOrEmpty(ClientType))
                {
                    ClientType = "MappingTableGrid";
                }
            }
        }

        /// <summary>
        /// Public setters let a parent configure the grid during its own Load, which runs before
        /// this one.
        /// </summary>
        public string BaseJs { get; set; }
        public string ClientType { get; set; }
        public string ModelName { get; set; }
        public string ModelType { get; set; }
        public string ProviderType { get; set; }
        public string Domain { get; set; }
        public string ModuleCallType { get; set; }

    }
}
