/*
 * Query-side data link type that adds no members to DataLinkDefine.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query
{
    public class QDataLink : DataLinkDefine
    {       
    }
}
