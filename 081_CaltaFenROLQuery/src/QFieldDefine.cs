/*
 * Query-side field definition that adds no members to FieldDefine.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query
{
    public class QFieldDefine:FieldDefine
    {
    }
}
