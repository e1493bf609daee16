/*
 * Parameterless delegate type that returns a List of FormGroup objects.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate List<FormGroup> QueryRootGroups();
}
