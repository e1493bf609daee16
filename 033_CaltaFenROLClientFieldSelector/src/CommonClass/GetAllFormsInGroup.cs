/*
 * Delegate type that takes a group id and a bool flag and returns a FormDefine list.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate IList<FormDefine> GetAllFormsInGroup( int groupid, bool flag);
}
