/*
 * Four sort-number modes; qsnt_None is 0, the default value of an unset field.
 */
namespace CaltaFen.ROL.Query
{
    public enum QuerySortNoType
    { 
        qsnt_None =0,
        qsnt_SameOff = 1,
        qsnt_SameFrom = 2,
        qsnt_SameNo = 3,
    }
}
