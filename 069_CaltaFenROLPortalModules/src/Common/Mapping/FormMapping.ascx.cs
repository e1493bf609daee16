/*
 * Sets up the form mapping module on its first load, using the query string and the form-mapping
 * settings returned by the BaseMappingConst property. It sets the model name, domain, type names,
 * script base URL and command names. It then configures the embedded mapping grid with the same
 * domain, plus the call type and grid name from those settings.
 */
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.FormMapping;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    /// <summary>
    /// 表格匹配
    /// </summary>
    [UsingModelsAttribute(typeof(FormMappingModel))]
    public class FormMapping : global::Portal.API.Module
    {
        protected MappingTable FormMappingTable1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                // The query string wins whenever it has a value, even over a ModelName already
                // set; only Domain below keeps a preset value.
                if (!string.IsNullOrEmpty(Request.QueryString["ModelName"]))
                {
                    this.ModelName = Request.QueryString["ModelName"];
                }
                else
                {
                    this.ModelName = BaseMappingConst.ModelName;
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
                ModelType = typeof(FormMappingModel).FullName;
                ProviderType = typeof(CaltaFen.ROL.UI.Common.Mapping.FormMapping.IFormMappingProvider).FullName;
                BaseJs = base.ResolveUrl(BaseMappingConst.BaseUrl);

                CmdClearAll = "ClearAllMapping";
                CmdInputFile = "InputFile";
                CmdOutputFile = "OutputFile";
                // Tells the grid which mapping it serves; without this, MappingTable can take the
                // call type only from its own query string.
                FormMappingTable1.ModuleCallType = BaseMappingConst.Type;
                FormMappingTable1.ModelType = typeof(FormMappingGridModel).FullName;
                FormMappingTable1.ProviderType = typeof(CaltaFen.ROL.UI.Controls.Grid.IGridProvider).FullName;
                FormMappingTable1.ModelName = BaseMappingConst.GetTableGridName();
                FormMappingTable1.ClientType = "CaltaFen.ROL.UI.Controls.Grid.IGridModel";
                FormMappingTable1.Domain = Domain;
                // The client type comes from the settings rather than a literal, unlike
                // FieldMapping's fixed field.
                ClientType = BaseMappingConst.ClientModelName;
            }
        }
        /// <summary>
        /// Same name as its type; returns the form-mapping instance whose settings Page_Load reads.
        /// </summary>
        private BaseMappingConst BaseMappingConst
        {
            get
            {
                return BaseMappingConst.FormMappingConst;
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
    }

}
