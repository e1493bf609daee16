/*
 * Enum of four field owner kinds: form, group, table, formula.
 */
namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public enum FieldsOwnerType
    {
        fot_Form,
        fot_Group,
        fot_Table,
        fot_Formula
    }
}
