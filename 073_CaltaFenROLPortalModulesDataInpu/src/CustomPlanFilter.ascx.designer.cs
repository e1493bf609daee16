namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    public partial class CustomPlanFilter
    {
        protected global::CaltaFen.ROL.UI.Controls.View.WebFormControl CustomPlanFilterFormId;

        protected global::CaltaFen.ROL.UI.Controls.View.WebToolbarControl CustomPlanFilterToolbarId;

        protected global::CaltaFen.ROL.UI.Controls.View.GridControl CustomPlanFilterGridId;
    }
}
