/*
 * Delegate type that takes an int task id and returns a FormGroup list.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate List<FormGroup> QueryRootGroupsByTask( int taskid );
}
