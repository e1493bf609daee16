namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp
{
    public partial class ImportIniFilesForm
    {
        protected global::CaltaFen.ROL.UI.Controls.View.WebFormControl ImportIniFilesFormID;
    }
}
