/*
 * Holds shared string constants: three request parameter names and the full namespace-qualified
 * names of four client model interfaces, written out as plain strings.
 */
namespace CaltaFen.ROL.UI.Common
{
    public class ModelConst
    {
        public const string RequestModelName = "ModelName";
        public const string RequestDomain = "Domain";

        public const string RequestModuleCallType = "ModuleCallType";

		public const string ClientTreeModelType = "CaltaFen.ROL.UI.Controls.ITreeModel";
		
        public const string ClientFormModelType = "CaltaFen.ROL.UI.Controls.IWebFormModel";

        public const string ClientTabModelType = "CaltaFen.ROL.UI.Controls.IWebTabModel";

        public const string ClientGridModelType = "CaltaFen.ROL.UI.Controls.Grid.IGridModel";
    }
}
