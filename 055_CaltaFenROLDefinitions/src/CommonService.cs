/*
 * Declares an empty public class, CommonService, which has no members or behavior.
 */
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Definitions
{
    public class CommonService
    {



    }
}
