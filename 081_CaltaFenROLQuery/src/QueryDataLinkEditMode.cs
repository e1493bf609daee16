/*
 * Byte-sized edit modes for a data link, ranging from none to a checkbox.
 */
namespace CaltaFen.ROL.Query
{
    public enum QueryDataLinkEditMode : byte
    {
        qdl_None = 0,
        qdl_Default = 1,
        qdl_DropDown = 2,
        qdl_DropDownEdit = 3,
        qdl_PopupDialog = 4,
        qdl_CheckBox = 5
    }
}
