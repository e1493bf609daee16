/*
 * Shows a call through the manager's singleton with a null parameter map, which SqlInfo accepts
 * only for statements expecting zero parameters.
 */
using CaltaFen.Nep.DA;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess
{
    class Test
    {
    }

    class Client
    {
        public void Test(IDao dao, string tableName, string functionName)
        {
            TableSingletonManager
                .GetInstance()
                .QueryTableData(dao, null, tableName, functionName, new SchemeTableDefineFactory());
        }
    }
}
