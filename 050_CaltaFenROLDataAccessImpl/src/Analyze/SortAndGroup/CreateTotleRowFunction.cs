/*
 * Delegate for building a total DataRow from int-keyed statistic values, a group column name and a
 * group tag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
	internal delegate DataRow CreateTotleRow(IContext context, Dictionary<int, Object> statValues, string groupColName, object groupTag);
}
