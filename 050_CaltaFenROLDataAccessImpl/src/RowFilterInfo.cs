/*
 * Pairs a filter condition expression with the rows it matched.
 */
using System.Collections.Generic;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.DataAccess.Impl
{
	// 缓存的数据过滤信息
	internal struct RowFilterInfo
	{
		public Expression CondNode;
		public List<IDataRow> MatchRows;
	}
}
