/*
 * Parameterless delegate type that returns a list of FormDefine objects.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate IList<FormDefine> QueryAllFormDefines();
}
