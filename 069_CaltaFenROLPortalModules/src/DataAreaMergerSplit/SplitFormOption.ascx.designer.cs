namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{

    public partial class SplitFormOption
    {

        protected global::CaltaFen.ROL.UI.Controls.View.WebDataSetControl SplitOptionFormsDs;

        protected global::CaltaFen.ROL.UI.Controls.View.WebListControl SplitOptionScheme;
    }
}
