/*
 * Sets up the entity mapping page on first load. It takes the model name and domain from the query
 * string, with fallbacks, and records the model, provider and client type names plus the command
 * names. It configures the embedded MappingTable grid from the entity mapping constants.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.UI.Common.Component;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    [UsingModels(typeof(EntityMappingModel))]
    public partial class EntityMapping : Module
    {
        protected MappingTable EntityMappingTable1;

        protected string BaseJs {
            get;
            set;
        }

        protected string ClientType {
            get;
            set;
        }

        protected string ModelName {
            get;
            set;
        }

        protected string ModelType {
            get;
            set;
        }

        protected string ProviderType {
            get;
            set;
        }

        /// <summary>
        /// Public, so a host can set it before Page_Load; a preset value is kept and the query
        /// string is not read.
        /// </summary>
        public string Domain {
            get;
            set;
        }

        /// <summary>
        /// Always the entity mapping constants, so every name and URL below comes from
        /// BaseMappingConst.EntityMappingConst.
        /// </summary>
        private BaseMappingConst BaseMappingConst
        {
            get
            {
                return BaseMappingConst.EntityMappingConst;
            }
        }

        protected string CmdClearAll
        {
            get;
            set;
        }

        protected string CmdInputFile
        {
            get;
            set;
        }

        protected string CmdOutputFile
        {
            get;
            set;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A missing or empty ModelName parameter falls back to the constant's model name.
                if (!string.IsNullOrEmpty(Request.QueryString["ModelName"]))
                { 
                    ModelName = Request.QueryString["ModelName"];
                }
                else
                {
                    ModelName = BaseMappingConst.ModelName; 
                }

                if (string.IsNullOrEmpty(Domain))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["Domain"]))
                    { 
                        Domain = Request.QueryString["Domain"];
                    }
                    else
                    {
                        // With no preset value and no query value, the domain is Client.
                        Domain = "Client";
                    }
                }  

                ModelType = typeof(EntityMappingModel).FullName;
                ProviderType = typeof(IEntityMappingProvider).FullName;
                BaseJs = ResolveUrl(BaseMappingConst.BaseUrl);
                CmdClearAll = "ClearAllMapping";
                CmdInputFile = "InputFile";
                CmdOutputFile = "OutputFile";              
                
                // The grid takes its model name and call type from the constants but uses the same
                // Domain as this page.
                EntityMappingTable1.ModuleCallType = BaseMappingConst.Type;
                EntityMappingTable1.ModelType = typeof(EntityMappingGridModel).FullName;
                EntityMappingTable1.ProviderType = typeof(IGridProvider).FullName;
                EntityMappingTable1.ModelName = BaseMappingConst.GetTableGridName();
                EntityMappingTable1.ClientType = "CaltaFen.ROL.UI.Controls.Grid.IGridModel";
                EntityMappingTable1.Domain = Domain;
                
                ClientType = BaseMappingConst.ClientModelName;
            }
        }
    }
}
