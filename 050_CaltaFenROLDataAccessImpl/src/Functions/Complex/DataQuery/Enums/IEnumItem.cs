/*
 * Exposes a name and a display title for an enumeration item.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums
{
  internal interface IEnumItem
  {
    string Name { get; }
    string Title { get; }
  }
}
