namespace CaltaFen.ROL.Portal.Modules.PostQuery
{
    public partial class ROQuery
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl guidepanel;
    }
}
