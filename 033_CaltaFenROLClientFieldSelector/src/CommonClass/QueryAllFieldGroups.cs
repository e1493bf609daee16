/*
 * Parameterless delegate type that returns a list of FieldGroup objects.
 */
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate IList<FieldGroup> QueryAllFieldGroups();
}
