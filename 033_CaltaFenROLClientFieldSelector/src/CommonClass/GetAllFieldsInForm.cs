/*
 * Delegate type that takes an int form id and returns a FieldDefine list.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate List<FieldDefine> GetAllFieldsInForm(int formid);
}
