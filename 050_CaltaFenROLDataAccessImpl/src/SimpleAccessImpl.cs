/*
 * Reads and writes single values at the row pinned by a row locator of dimension values.
 * Expressions, conditions, field and data link definitions, and lookups all become expression
 * nodes. Each node is wrapped in a one-field internal query that must resolve every dimension,
 * then run. Reads return the first row, or a typed null when no row exists. Writes append the
 * missing row, set the value and commit. ChangeBizDataKey checks a key change on a master data
 * table, then rewrites that key value in every field that references it, following references
 * recursively through direct SQL updates.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using com.miletra.expression;
using com.miletra.expression.calc;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.report;
using com.miletra.expression.var;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Var;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Security;
using CaltaFen.Nep.Extensions;

namespace CaltaFen.ROL.DataAccess.Impl
{
	public class SimpleAccessImpl : DataAssistImpl, ISimpleAccess
	{
		/// <summary>
		/// Dimension values that pin the single row every read and write targets. The same instance
		/// is kept for the object's life and refilled by the RowLocator setter.
		/// </summary>
		private NameValueSet _rowLocator;
		/// <summary>
		/// Dimensions taken from the locator when it was last assigned. The setter is the only
		/// place that sets this, so it stays null until RowLocator is assigned once. Expressions
		/// are checked for consistency against it.
		/// </summary>
		private DimensionSet _rowDimensions;
		

		public SimpleAccessImpl(IContext context)
			: base(context)

		{

			_rowLocator = new NameValueSet();
		}

		public NameValueSet RowLocator
		{
			get { return _rowLocator; }
			set
			{
				// The value is copied into the existing set instead of replacing the field, and
				// the dimensions are recomputed right after, so the two stay in step.
				_rowLocator.Assign(value);
				_rowDimensions = _rowLocator.GetDimensions();
			}
		}



		public AbstractData Evaluate(int taskId, string expression, IEnumerable<DynamicDataFinder> externalDataFinders)
		{

			Node exprNode = BuildExpression(taskId, expression, externalDataFinders);

			return GetNodeValue(exprNode);
		}

		/// <summary>
		/// Steps run in a fixed order: parse, allocate query fields from the cache's allocator,
		/// check them against the locator's dimensions, then release parsing info. The returned
		/// node can be handed to Evaluate(Expression) without parsing again.
		/// </summary>
		public Expression BuildExpression(int taskId, string expression, IEnumerable<DynamicDataFinder> externalDataFinders)
		{
			Parser calcParser = CreateParser(taskId, externalDataFinders);
			Expression exprNode = calcParser.parseEvalExpression(expression);
			exprNode.AllocAllQueryFields(Cache.QueryAllocator);

			exprNode.QueryFields.CheckConsistency(_rowDimensions);
			exprNode.releaseParsingInfo();


			return exprNode;
		}

		public AbstractData Evaluate(Expression exprNode)
		{

			return GetNodeValue(exprNode);
		}

		/// <summary>
		/// Prepared the same way as BuildExpression, but parsed as a condition. When no row exists,
		/// the typed null value is what gets converted by AsBool.
		/// </summary>
		public bool JudgeCondition(int taskId, string condition, IEnumerable<DynamicDataFinder> externalDataFinders)
		{
			Parser calcParser = CreateParser(taskId, externalDataFinders);
			Expression condNode = calcParser.parseCondExpression(condition);
			condNode.AllocAllQueryFields(Cache.QueryAllocator);

			condNode.QueryFields.CheckConsistency(_rowDimensions);
			condNode.releaseParsingInfo();

			return GetNodeValue(condNode).AsBool;
		}

		/// <summary>
		/// Builds a one-field query at the locator. BuildQuery returns the dimensions the locator
		/// leaves open. If even one is left open, Count is 1 and the call throws instead of
		/// choosing among several rows.
		/// </summary>
		AbstractData GetNodeValue(Node exprNode)
		{
			InternalQuery query = new InternalQuery(Cache);
			query.AddQueryField(exprNode);
			DataRegion metaInfo = query.BuildQuery(Context, _rowLocator, null, true, 
				false);

			// 维度不足以定位出唯一的值，抛异常。
			if (metaInfo.Dimensions.Count > 0)
			{
				throw new IncorrectQueryException(
					"维度值集提供不全，查询结果多于一条");
			}

			// 执行查询。
			using (ReadonlyTableImpl table = query.RunQuery(Context, _rowLocator))
			{
				// Only the first row and first column are read. With zero rows the result is a
				// null value of the node's result type, not a null reference.
				if (table.Count > 0)
				{
					return table[0].GetValue(0);
				}
				else
				{
					return AbstractData.getNullValue(exprNode.GetResultType());
				}
			}
		}

		/// <summary>
		/// Built like GetNodeValue, except that the fourth BuildQuery argument is false and the
		/// result is cast to the writable DataTableImpl.
		/// </summary>
		void SetNodeValue(Node exprNode, object value)
		{
			InternalQuery query = new InternalQuery(Cache);
			query.AddQueryField(exprNode);
			DataRegion metaInfo = query.BuildQuery(Context, _rowLocator, null, false, 
				false);

			// 维度不足以定位出唯一的值，抛异常。
			if (metaInfo.Dimensions.Count > 0)
			{
				throw new IncorrectQueryException(
					"维度值集提供不全，查询结果多于一条");
			}

			// 执行查询。
			using (DataTableImpl table = (DataTableImpl)query.RunQuery(Context, _rowLocator))
			{
				// When no row exists yet, a row is appended with the locator's dimension values,
				// so a write also creates the row it targets.
				if (table.Count == 0)
				{
					table.AppendRow(new DimValueSet(table.RowDimensions, _rowLocator));
				}
				table[0].SetValue(0, value);
				// The change lives only in the table, which is disposed when the using block ends,
				// so without this commit it would be lost.
				table.CommitChanges(true);
			}
		}

		#region ISimpleAccess 成员

		/// <summary>
		/// Each public getter and setter below creates a node for the field or data link through
		/// Cache, then hands it to the matching private helper.
		/// </summary>
		public AbstractData GetValue(FieldDefine fieldDefine)
		{
			Node exprNode = Cache.CreateFieldDefineNode(fieldDefine);
			return GetNodeValue(exprNode);
		}

		public AbstractData GetValue(DataLinkDefine dataLink)
		{
			Node exprNode = Cache.CreateDataLinkNode(dataLink);
			return GetNodeValue(exprNode);
		}

		public void SetValue(FieldDefine fieldDefine, object value)
		{
			Node exprNode = Cache.CreateFieldDefineNode(fieldDefine);
			SetNodeValue(exprNode, value);
		}

		public void SetValue(DataLinkDefine dataLink, object value)
		{
			Node exprNode = Cache.CreateDataLinkNode(dataLink);
			SetNodeValue(exprNode, value);
		}

		#endregion

		/// <summary>
		/// Reads the value as formatted text. With no row, it formats a null of the column's data
		/// type, using the field-specific format when the column has a FieldDefine and the general
		/// format otherwise.
		/// </summary>
		string GetNodeAsString(Node exprNode)
		{
			InternalQuery query = new InternalQuery(Cache);
			query.AddQueryField(exprNode);
			DataRegion metaInfo = query.BuildQuery(Context, this._rowLocator, null, true, false);

			// 维度不足以定位出唯一的值，抛异常。
			if (metaInfo.Dimensions.Count > 0)
			{
				throw new IncorrectQueryException("维度值集提供不全，查询结果多于一条");
			}

			// 执行查询。
			using (ReadonlyTableImpl table = query.RunQuery(Context, _rowLocator))
			{
				if (table.Count > 0)
				{
					return table[0].GetAsString(0);
				}
				else
				{
					FieldDefine fieldDefine = table._fieldsInfo.GetFieldDefine(0);
					AbstractData nullValue = AbstractData.getNullValue(
						ROLConvert.ToExprssionType(
							table._fieldsInfo.GetDataType(0)));
					return fieldDefine == null ? table._dataFormat.FormatData(nullValue) :
						table._dataFormat.FormatData(fieldDefine, nullValue);
				}
			}
		}

		/// <summary>
		/// Same write path as SetNodeValue, but the text goes to the row's SetAsString.
		/// </summary>
		void SetNodeAsString(Node exprNode, string value)
		{
			InternalQuery query = new InternalQuery(Cache);
			query.AddQueryField(exprNode);
			DataRegion metaInfo = query.BuildQuery(Context, _rowLocator, null, false, false);

			// 维度不足以定位出唯一的值，抛异常。
			if (metaInfo.Dimensions.Count > 0)
			{
				throw new IncorrectQueryException(
					"维度值集提供不全，查询结果多于一条");
			}

			// 执行查询。
			using (DataTableImpl table = (DataTableImpl)
				query.RunQuery(Context, _rowLocator))
			{
				if (table.Count == 0)
				{
					table.AppendRow(new DimValueSet(table.RowDimensions, _rowLocator));
				}

				table[0].SetAsString(0, value);
				table.CommitChanges(true);
			}
		}

		#region DataLinkDefine

		public string GetAsString(FieldDefine fieldDefine)
		{
			Node exprNode = Cache.CreateFieldDefineNode(fieldDefine);
			return GetNodeAsString(exprNode);
		}

		public string GetAsString(DataLinkDefine dataLink)
		{
			Node exprNode = Cache.CreateDataLinkNode(dataLink);
			return GetNodeAsString(exprNode);
		}

		public void SetAsString(FieldDefine fieldDefine, string value)
		{
			Node exprNode = Cache.CreateFieldDefineNode(fieldDefine);
			SetNodeAsString(exprNode, value);
		}

		public void SetAsString(DataLinkDefine dataLink, string value)
		{
			Node exprNode = Cache.CreateDataLinkNode(dataLink);
			SetNodeAsString(exprNode, value);
		}

		#endregion

		#region ISimpleAccess 成员

		/// <summary>
		/// A LookupColumnInfo describes the key and what to fetch. DataQueryBuilder turns it into a
		/// node, which is then evaluated at the locator like any other node.
		/// </summary>
		public AbstractData GetLookupValue(FieldDefine keyFieldDefine,
			FieldDefine valueFieldDefine)
		{
			Parser parser = CreateParser();
			LookupColumnInfo lookupCol = new LookupColumnInfo();
			lookupCol.KeyInfo = keyFieldDefine;
			lookupCol.ValueField = valueFieldDefine;
			Node lookupNode = DataQueryBuilder.BuildLookupNode(Cache, parser, lookupCol);

			return GetNodeValue(lookupNode);
		}

		public AbstractData GetLookupAsString(DataLinkDefine dataLink,
			FieldDefine valueFieldDefine)
		{
			Parser parser = CreateParser();
			LookupColumnInfo lookupCol = new LookupColumnInfo();
			lookupCol.KeyInfo = dataLink;
			lookupCol.ValueField = valueFieldDefine;
			Node lookupNode = DataQueryBuilder.BuildLookupNode(Cache, parser, lookupCol);

			return GetNodeValue(lookupNode);
		}

		/// <summary>
		/// Here the entity view ID is set instead of a value field.
		/// </summary>
		public AbstractData GetLookupCaption(DataLinkDefine keyDataLink, int entityViewID)
		{
			Parser parser = CreateParser();
			LookupColumnInfo lookupCol = new LookupColumnInfo();
			lookupCol.KeyInfo = keyDataLink;
			lookupCol.EntityViewID = entityViewID;
			Node lookupNode = DataQueryBuilder.BuildLookupNode(Cache, parser, lookupCol);

			return GetNodeValue(lookupNode);
		}

		#endregion

		#region ISimpleAccess 成员

		/// <summary>
		/// Checks run in order: the field is non-null; its table is master data or hierarchical
		/// master data; that table has exactly one business key field; the field is that key; the
		/// old and new values are non-null. Null restricting keys become an empty provider, so
		/// later code can read Count.
		/// </summary>
		public void ChangeBizDataKey(string dataAreaCode, bool isDesignTimeData, INameValueProvider restrictingKeys, FieldDefine valueChangedField, object oldValue, object newValue)
		{
			if (valueChangedField == null)
			{
				throw new ArgumentNullException("valueChangedField");
			}
			TableDefine table = Cache.DataDefinitions.GetTable(valueChangedField.OwnerTableID);
			if (table.Kind != TableKind.TK_BIZ_MD &&
				table.Kind != TableKind.TK_BIZ_MD_HIE)
			{
				throw new NotSupportedException(string.Format("被修改的指标所属的表的类型[{0}]不被支持。", table.Kind));
			}
			if (table.BizKeyFieldCount != 1)
			{
				throw new NotSupportedException(string.Format("被修改指标所属表的主键字段个数不是 1."));
			}
			TableRunInfo tableInfo = Cache.DataDefinitions.GetTableInfo(table.TableName);
			if (!tableInfo.IsKeyField(valueChangedField))
			{
				throw new NotSupportedException(string.Format("被修改的指标不是其所属表的主键。"));
			}
			if (oldValue == null)
			{
				throw new ArgumentNullException("oldValue");
			}
			if (newValue == null)
			{
				throw new ArgumentNullException("newValue");
			}
			UpdateBizDataKey(Context, Cache, isDesignTimeData, dataAreaCode,
				restrictingKeys ?? EmptyNameValueProvider.Instance, valueChangedField, oldValue, newValue);
		}

		/// <summary>
		/// Depth-first walk over references. For each field that references dimField, that field's
		/// table is updated, then the walk recurses from that field. So a chain A, then B
		/// referencing A, then C referencing B, updates B's table and then C's table. It stops at
		/// fields with no references.
		/// </summary>
		static void UpdateBizDataKey(IContext context, DefinitionsCache defCache, bool isDesignTimeData, string dataAreaCode, INameValueProvider restrictingKeys,
			FieldDefine dimField, object oldValue, object newValue)
		{
			List<FieldDefine> refFields = defCache.DataDefinitions.GetFieldReferences(dimField.ID);
			if (refFields == null || refFields.Count == 0)
			{
				return;
			}

			for (int i = 0; i < refFields.Count; ++i)
			{
				FieldDefine refField = refFields[i];
				TableRunInfo table = defCache.DataDefinitions.GetTableInfo(refField.TableName);
				UpdateDb(context.Dao, dataAreaCode, isDesignTimeData, restrictingKeys, table, refField, oldValue, newValue);
				UpdateBizDataKey(context, defCache, isDesignTimeData, dataAreaCode, restrictingKeys, refField, oldValue, newValue);
			}
		}

		/// <summary>
		/// Only the three master data kinds are updated; any other table kind is left untouched.
		/// The statement has the form update T set F=:p_f_n_v where F=:p_f_o_v, plus and K=:K for
		/// each restricting key. With two restricting keys, pars holds 4 entries.
		/// </summary>
		static void UpdateDb(IDao dao, string dataAreaCode, bool isDesignTimeData, INameValueProvider restrictingKeys,
			TableRunInfo tableRunInfo, FieldDefine field, object oldValue, object newValue)
		{
			TableDefine table = tableRunInfo.TableDefine;

			switch (table.Kind)
			{
				case TableKind.TK_BIZ_MD_STATUS:
				case TableKind.TK_BIZ_MD:
				case TableKind.TK_BIZ_MD_HIE:
					{
						StringBuilder exeBuilder = new StringBuilder();
						exeBuilder.Append("update ").Append(TableChangesCommitter.GetRealTableName(
							table, dataAreaCode, isDesignTimeData)).
							Append(" set ").Append(field.FieldName).Append("=:p_f_n_v where ").
							Append(field.FieldName).Append("=:p_f_o_v");
						int restrictCount = restrictingKeys.Count;
						CaltaFen.Nep.DA.IDaParameter[] pars = new CaltaFen.Nep.DA.IDaParameter[2 + restrictCount];
						pars[0] = dao.CreateParameter("p_f_n_v", ROLConvert.ToDbType(field.Type), newValue);
						pars[1] = dao.CreateParameter("p_f_o_v", ROLConvert.ToDbType(field.Type), oldValue);
						for (int i = 0; i < restrictCount; ++i)
						{
							FieldDefine keyField;
							if (tableRunInfo.TryGetDimensionField(restrictingKeys.GetName(i), out keyField))
							{
								string fieldName = keyField.FieldName;
								exeBuilder.Append(" and ").Append(fieldName).Append("=:").Append(fieldName);
								pars[2 + i] = dao.CreateParameter(fieldName, ROLConvert.ToDbType(keyField.Type), restrictingKeys[i]);
							}
							else
							{
								// If any restricting key is not a dimension of this table, nothing
								// runs for this table. The caller's recursion into further
								// references still continues.
								return;
							}
						}

						// Parameters are written with a colon prefix. For any database other than
						// Oracle, every colon in the text is swapped for the dao's parameter
						// token.
						if (dao.DatabaseType != DatabaseType.Oracle)
						{
							exeBuilder = exeBuilder.Replace(":", dao.DatabaseParameterToken);
						}

						dao.ExecuteNonQuery(exeBuilder.ToString(), pars);
						break;
					}
			}
		}

		#endregion
	}

	/// <summary>
	/// KeyInfo holds either a FieldDefine or a DataLinkDefine, as the lookup methods set it. Either
	/// ValueField or EntityViewID is filled, never both.
	/// </summary>
	class LookupColumnInfo
	{
		public object KeyInfo;
		public FieldDefine ValueField;
		public int EntityViewID;
	}

	class CustomSqlColumn
	{
		public string SqlExpr;
		public FieldType DataType;
		/// <summary>
		/// 用于需要join多个表时，标志该列属于哪个查询的列
		/// </summary>
		public int BelongColumn;
	}

	class SortNoInfo
	{
		public FieldDefine SortField;
		public bool Descending;
		public int SortType; //0:升序,1:降序,2:自定义SQL排序
	}
}
