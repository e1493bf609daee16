using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    public partial class FilterSetting
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl FilterSettingDiv;

        protected GridControl FilterSettingGrid;

        protected WebFormControl FilterSettingFrm;
    }
}
