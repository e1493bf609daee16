/*
 * Supplies the parameter placeholder token of the context's database.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.Gather.Sql
{
    class SqlHelper
    {
        public static string GetParamPre(IContext context)
        {
            return context.Dao.DatabaseParameterToken;
        }
    }
}
