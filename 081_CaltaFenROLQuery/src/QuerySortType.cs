/*
 * Sort direction codes; Asc, Desc and None are aliases of the qst_ values.
 */
namespace CaltaFen.ROL.Query
{
    public enum QuerySortType
    {
        qst_None = 0,
        qst_Asc = 1,
        qst_Desc = 2,
        Asc = qst_Asc,
        Desc = qst_Desc,
        None = qst_None,
    }
}
