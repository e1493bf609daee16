/*
 * Three-value enum with bt_Null first, so it is the default.
 */
namespace CaltaFen.ROL.Client.FieldSelector.Comm
{
    public enum BTType
    {
        bt_Null,
        bt_Add,
        bt_Sub
    }
}
