/*
 * Picture placement modes: none is 0 and each of the others is a separate bit.
 */
namespace CaltaFen.ROL.Query
{
    public enum PictureShowType
    {
        pst_None = 0,
        pst_Inset = 1,
        pst_Around = 2,
        pst_Compact = 4
    }
}
