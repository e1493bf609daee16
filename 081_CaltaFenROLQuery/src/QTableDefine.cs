/*
 * Query-side table definition that adds no members to TableDefine.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;


namespace CaltaFen.ROL.Query
{
    public class QTableDefine : TableDefine
    {
        
    }
}
