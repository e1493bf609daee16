using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Gather;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;


namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 轧差集成、抵消集成
    /// </summary>
    internal class MinusGatherSqlGeneraterMysql : GroupGatherSqlGeneraterMysql
    {
    }
}
