/*
 * Parameterless delegate type that returns a list of strings.
 */
using System.Collections.Generic;



namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate  List<string> GetCreateFormmula();
}
