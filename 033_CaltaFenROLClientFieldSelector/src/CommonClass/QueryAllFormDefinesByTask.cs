/*
 * Delegate type that takes an int task id and returns a FormDefine list.
 */
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate IList<FormDefine> QueryAllFormDefinesByTask( int taskid );
}
