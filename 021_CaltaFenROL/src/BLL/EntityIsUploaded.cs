/*
 * A predicate that answers true or false for one entity name string.
 */
namespace CaltaFen.ROL.BLL
{
    public delegate bool EntityIsUploaded(string entity);
}
