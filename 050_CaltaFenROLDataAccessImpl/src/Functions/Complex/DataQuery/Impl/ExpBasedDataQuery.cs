/*
 * A non-grouping query that DataQueryDefine.BuildQuery builds and fills by replaying the recorded
 * definition nodes into it as a visitor. Field nodes become expression columns on a DataQueryImpl
 * in visit order, which keeps column positions in line with DataQueryDefine's field indexes.
 * Master key and row filter nodes set the matching properties, and entity scope nodes are left to
 * EBDQ_QueryManager. Group-by, summarizing and gather-type nodes throw.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl
{
	using System;
	using CaltaFen.ROL.DataAccess.Impl.Definitions;
	using CaltaFen.ROL.DataAccess.Impl.Expressions;
	using com.miletra.expression.data;
	using com.miletra.expression.common;

	internal sealed class ExpBasedDataQuery : IExpBasedDataQuery, IEBDQDefiningFuncVisitor
	{
		private readonly DataQueryDefine _dataQueryDefine;
		private readonly ROLExecContext _execContext;
		private readonly DataQueryImpl dataQuery;

		internal ExpBasedDataQuery(DataQueryDefine dataQueryDefine, ROLExecContext rolExecContext)
		{
			if (dataQueryDefine == null)
				throw new ArgumentNullException("dataQueryDefine");
			else if (rolExecContext == null)
				throw new ArgumentNullException("rolExecContext");
			_dataQueryDefine = dataQueryDefine;
			_execContext = rolExecContext;

			dataQuery = new DataQueryImpl((DefinitionsCache) (CaltaFen.Nep.Context.GetRolContext(rolExecContext.Context).Instance.CompiledCache));
		}

		public CaltaFen.ROL.DataAccess.ICommonQuery GetQueryInfo()
		{
			return dataQuery;
		}

		/// <summary>
		/// Each call runs the reader again. If the reader returns something other than a
		/// ReadonlyTableImpl, the cast yields null and DataQueryResult's constructor throws
		/// ArgumentNullException.
		/// </summary>
		public IDataQueryResult ExecuteQuery()
		{
			return new DataQueryResult(_dataQueryDefine, dataQuery.ExecuteReader(_execContext.Context) as ReadonlyTableImpl);
		}

		void IEBDQDefiningFuncVisitor.OnDefineDataQuery(DefineDataQueryNode queryDefineNode)
		{ }

		void IEBDQDefiningFuncVisitor.OnAddField(DQ_AddFieldNode addFieldNode)
		{
			dataQuery.AddExpressionColumn(addFieldNode.FieldExpression);
		}

		/// <summary>
		/// 增加自由格式表达式的列
		/// </summary>
		/// <param name="addFieldsNode"></param>
		public void OnAddFields(DQ_AddFieldsNode addFieldsNode)
		{
			// Columns are added in expression order, which matches the auto names "1", "2", ...
			// that DataQueryDefine gave these expressions.
			var fieldExpressions = addFieldsNode.FieldExpressions;
			foreach (var expression in fieldExpressions)
			{
				dataQuery.AddExpressionColumn(expression);
			}
		}

		void IEBDQDefiningFuncVisitor.OnSetGroupByFields(DQ_SetGroupByFieldsNode groupByNode)
		{
			throw new NotSupportedException("该数据查询对象不支持分组查询");
		}

		void IEBDQDefiningFuncVisitor.OnSetMasterKey(DQ_SetMasterKeyNode masterKeyNode)
		{
			NameValueSet masterKeys = dataQuery.MasterKeys;
			if (masterKeys == null)
			{
				masterKeys = new NameValueSet();
				dataQuery.MasterKeys = masterKeys;
			}
			masterKeys[masterKeyNode.Key] = masterKeyNode.Value;
		}

		void IEBDQDefiningFuncVisitor.OnSetRowFilter(DQ_SetRowFilterNode rowFilterNode)
		{
			dataQuery.RowFilter = rowFilterNode.FilterExpression;
		}

		void IEBDQDefiningFuncVisitor.OnSetEntityScope(DQ_SetEntityScopeNode entityScopeNode)
		{
			//不需处理，使用之处直接判断Scope
		}

		void IEBDQDefiningFuncVisitor.OnSetSummarizingMethod(DQ_SetSummarizingMethodNode summarizingMethodNode)
		{
			throw new NotSupportedException("该数据查询对象不支持分组查询");
		}

		void IEBDQDefiningFuncVisitor.OnSetFieldGatherType(DQ_SetFieldGatherTypeNode fieldGatherTypeNode)
		{
			throw new NotSupportedException("该数据查询对象不支持分组查询");
		}
	}
}
