/*
 * Declares DataQueryManager, an internal class with no members.
 */
namespace CaltaFen.ROL.UI.Common.DataQuery
{
    class DataQueryManager
    {
    }
}
