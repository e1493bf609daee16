/*
 * Abstract rule that splits a table into sub-tables on the column named in _fieldName.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    internal abstract class DataSheetGroupCondition
    {
        internal string _fieldName;
        internal abstract  IList<CustomTable> GroupFunction(DataTable dataTable);
    }
}
