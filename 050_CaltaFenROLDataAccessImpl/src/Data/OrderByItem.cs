/*
 * Describes one sort item for a query: the field, a lookup UID, an SQL expression text, and
 * whether it sorts descending.
 */
using com.miletra.expression;
using com.miletra.expression.query;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using com.miletra.expression.query.impl;
using com.miletra.expression.util.text;
using com.miletra.expression.util;
using com.miletra.expression.tokenizer;
using com.miletra.expression.executors;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
	/**
	 * 排序项
	 */
	public struct OrderByItem
	{
		public QueryField Field;
		public int LookupUID;
		public string SqlExpr;
		public bool Descending;
	}
}
