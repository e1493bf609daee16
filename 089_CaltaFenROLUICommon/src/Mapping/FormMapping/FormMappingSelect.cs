/*
 * Form-tree source for form mapping, giving its module type and the domain parameter name it
 * overrides.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.FormMapping
{
    using CaltaFen.ROL.UI.Common.FormSelect.FormTree;

    public class FormMappingSelect : FormTreeSouce
    {
        public const string ModuleType = "FormMapping";

        protected override string _domainParam
        {
            get { return "Client_TaltalixPopUpLoad"; }
        }
    }
}
