/*
 * On first load reads the domain name and task id from the query string; the domain defaults to
 * Client_SchemeFormula. It also records the type names of EntityFormulaModel and its provider.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 
using Portal.API;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    [UsingModels(
       typeof(EntityFormulaModel)
   )]
    public partial class EntityFormula : Module
    {
        public string DomainName
        {
            get;
            set;
        }

        public string TaltalixSchemeTitle
        {
            get;
            set;
        }

        protected string ModelType
        {
            get;
            set;
        }

        protected string ProviderType
        {
            get;
            set;
        }
        /// <summary>
        /// Raw query text, unlike the integer TaskId on the provider; null when the parameter is
        /// absent.
        /// </summary>
        protected string TaskId
        { 
            get;
            set;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DomainName = Request.QueryString["Domain"] ?? "Client_SchemeFormula"; 
                ModelType = typeof(EntityFormulaModel).FullName;
                ProviderType = typeof(IEntityFormulaProvider).FullName;
                TaskId = Request.QueryString["TaskId"];
            }
        }
    }
}
