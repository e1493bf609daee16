/*
 * Enum of four node kinds: virtual node, group, table, field.
 */
namespace CaltaFen.ROL.Client.FieldSelector.Comm
{
    public enum NodeType
    {
        nt_VirtualNode,
        nt_Group,
        nt_Table,
        nt_Field
    }
}
