/*
 * Adds nothing to GroupGatherSqlGenerater, so it builds exactly the same SQL.
 */
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Gather
{
    internal class MinusGatherSqlGenerater : GroupGatherSqlGenerater
    {

    }
}
