namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.BatchUploadAndSynch
{
    public partial class BatchUploadAndSynch
    {
        protected global::CaltaFen.ROL.UI.Controls.View.WebDataSetControl msdServerTree;

        protected global::CaltaFen.ROL.UI.Controls.View.WebDataSetControl WebDataSetControl1;

        protected global::CaltaFen.ROL.UI.Controls.View.TreeControl ServerTree;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CenterDiv;

        protected global::CaltaFen.ROL.UI.Controls.View.WebTableControl WebTableControl1;
    }
}
