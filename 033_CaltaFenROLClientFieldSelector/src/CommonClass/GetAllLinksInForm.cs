/*
 * Delegate type that takes an int form id and returns a DataLinkDefine list.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate IList<DataLinkDefine> GetAllLinksInForm(int formid);
}
