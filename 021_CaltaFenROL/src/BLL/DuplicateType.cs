/*
 * A three-valued selector with Both as 0, the default, which GetCompareResultsByType takes.
 */
namespace CaltaFen.ROL.BLL
{
    public enum DuplicateType
    {
        Both = 0,
        Original,
        Target,
    }
}
