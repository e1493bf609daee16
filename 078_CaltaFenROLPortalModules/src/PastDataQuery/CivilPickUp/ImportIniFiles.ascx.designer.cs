namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp
{
    public partial class ImportIniFiles
    {
        protected global::CaltaFen.ROL.UI.Controls.View.WebFormControl ImportIniFilesID;

        protected global::CaltaFen.ROL.UI.Controls.View.WebFileUploadControl ImportFormIniFile;

        protected global::CaltaFen.ROL.UI.Controls.View.WebFileUploadControl ImportPeriodIniFile;

        protected global::CaltaFen.ROL.UI.Controls.View.WebFileUploadControl ImportFieldIniFile;
    }
}
