 /*
  * Hosts a read-only entity tree. On page load it loads the EntityTree.ascx control, copies this
  * control's domain, root-node, model-name, view and query-date settings onto it, and places it
  * inside the container div. Callers must set the public properties before Page_Load runs, because
  * they are read only there.
  */
 namespace CaltaFen.ROL.Portal.Modules.EntityTree
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using CaltaFen.ROL.UI.Model;
    using CaltaFen.JavaScript;
    using CaltaFen.ROL.BLL;
    using CaltaFen.ROL.Profile;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.UI.EntityTree;
    using CaltaFen.ROL.UI.Controls;

    [UsingModels(typeof(CaltaFen.ROL.UI.EntityTree.VersionEntityTree), new Type[] { })]
    public class VersionEntityTree : ModelUserControl
    {
        protected HtmlGenericControl EntityTreeContainerDiv;
        private string _ModelNameBase = "VersionEntityTree";
        // Default domain list, passed unchanged as a string to the inner tree's Domains.
        private string _Domains = "['Client']";
        // Captured once, when this instance is constructed, so the inner tree queries as of that
        // moment. ToBinary keeps the DateTime's kind along with its ticks.
        public readonly long QueryVersionDate = DateTime.Now.ToBinary();
        public bool HasRootNode { get; set; }
        public string ModelNameBase
        {
            get
            {
                return _ModelNameBase;
            }
            set
            {
                _ModelNameBase = value;
            }
        }
        public string Domains
        {
            get
            {
                return _Domains;
            }
            set
            {
                _Domains = value;
            }
        }
        public int EntityViewId { get; set; }
        public int AuthorityOperations { get; set; }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            EntityTree EntityTree = (EntityTree)this.LoadControl("EntityTree.ascx");
            EntityTree.Domains = this.Domains;
            EntityTree.HasRootNode = this.HasRootNode;
            EntityTree.ModelNameBase = this.ModelNameBase;
            // Mode and CanChangeView are fixed here, so callers of this control cannot change
            // them.
            EntityTree.Mode = TreeMode.ReadOnly;
            EntityTree.QueryVersionDate = this.QueryVersionDate;
            EntityTree.EntityViewId = this.EntityViewId;
            EntityTree.CanChangeView = false;
            this.EntityTreeContainerDiv.Controls.Add(EntityTree);
        }
    }
}
