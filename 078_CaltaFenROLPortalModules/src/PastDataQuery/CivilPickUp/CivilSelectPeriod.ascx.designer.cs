namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp
{
    public partial class CivilSelectPeriod
    {
        protected global::CaltaFen.ROL.UI.Controls.View.WebFormControl CivilSelectPeriodID;
    }
}
