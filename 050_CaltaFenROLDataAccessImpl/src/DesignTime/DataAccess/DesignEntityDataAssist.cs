/*
 * Answers design-time definition queries by passing them to a DesignDefinitionsProvider supplied
 * at construction. Table, field, period-entity and dimension lookups go to its
 * DataDefinitionProvider, and field extraction from expressions goes to the provider itself. Task
 * master entities come from its ViewDefinitionProvider and are turned into dimension sets. Key
 * reading and writing, and most data-link, formula, expression and entity-validity queries, throw
 * NotSupportedException instead of returning a value. The provider is the only state, and every
 * supported method reads it without changing it.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep.Extensions;
using com.miletra.expression.common;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
	using com.miletra.expression.nodes;

	/// <summary>
	/// Implements both IDesignDataAssist and IDataAssist, so one instance can be handed to code
	/// expecting either interface. The IDataAssist key members are virtual so a derived class can
	/// replace the throwing behaviour.
	/// </summary>
	internal class DesignEntityDataAssist : IDesignDataAssist, IDataAssist
	{
		/// <summary>
		/// Assigned once in the constructor and never null-checked, so a null provider makes the
		/// first delegating call fail with NullReferenceException.
		/// </summary>
		protected readonly DesignDefinitionsProvider _designCache = null;

		internal DesignEntityDataAssist(DesignDefinitionsProvider cache)
		{
			this._designCache  = cache;
		}

		/// <summary>
		/// Exposes the same provider instance the methods delegate to, so callers share its state.
		/// </summary>
		public DesignDefinitionsProvider Cache
		{
			get { return _designCache; }
		}

		#region IDataAssist 成员

		/// <summary>
		/// Both SetKey overloads throw, and their message directs callers to
		/// DesignEntityDataTable.SetKey for writing key values.
		/// </summary>
		public virtual bool SetKey(DimValueSet keySet, FieldDefine keyField, object keyValue)
		{
			throw new NotSupportedException("请使用DesignEntityDataTable.SetKey");
		}

		public virtual bool SetKey(NameValueSet keySet, FieldDefine keyField, object keyValue)
		{
			throw new NotSupportedException("请使用DesignEntityDataTable.SetKey");
		}

		/// <summary>
		/// Both GetKey overloads throw, and their message directs callers to
		/// DesignEntityDataTable.GetKey for reading key values.
		/// </summary>
		public virtual object GetKey(INameValueProvider keySet, FieldDefine keyField)
		{
			throw new NotSupportedException("请使用DesignEntityDataTable.GetKey");
		}

		public virtual object GetKey(string entitySelectInfo, FieldDefine keyField)
		{
			throw new NotSupportedException("请使用DesignEntityDataTable.GetKey");
		}

		#endregion

		#region IDesignDataAssist 成员

		public TableDefine GetTableByID(int tableId)
		{
			return _designCache.DataDefinitionProvider.GetTable(tableId);
		}

		public FieldDefine GetFieldByID(int fieldId)
		{
			return _designCache.DataDefinitionProvider.GetField(fieldId);
		}

		public FieldDefine GetFieldByName(string tableName, string fieldName)
		{
			return _designCache.DataDefinitionProvider.GetFieldByColumnName(tableName, fieldName);
		}

		/// <summary>
		/// Passes the default task and table through unchanged, so the provider decides how an
		/// unqualified field name in the expression is resolved.
		/// </summary>
		public FieldDefine ExtractFieldDefine(string expression, int defaultTaskId, string defaultTableName)
		{
			return _designCache.ExtractFieldDefine(expression, defaultTaskId,defaultTableName);
		}

		/// <summary>
		/// Data links are not resolved at design time here, so this and the other data-link queries
		/// below throw without a message.
		/// </summary>
		public DataLinkDefine ExtractDataLink(string expression, int defaultTaskId, string defaultFormName)
		{
			throw new NotSupportedException();
		}

		public List<FieldDefine> GetRelatedFields(string expression, int defaultTaskId, string defaultTableName)
		{
			// Copies the provider's sequence into a new list, so a caller that adds or removes
			// items does not alter the provider's collection.
			return new List<FieldDefine>(_designCache.ExtractFieldDefins(expression, defaultTaskId, defaultTableName));
		}

		public FieldDefine GetFieldShadowVersion(FieldDefine mirrorField)
		{
			throw new NotSupportedException();
		}

		public List<DataLinkDefine> GetDataLinksByFieldUID(int fieldUId)
		{
			throw new NotSupportedException();
		}

		public List<int> GetDataLinkIdsByFieldUID(int fieldUId)
		{
			throw new NotSupportedException();
		}

		public DataLinkInfo GetDataLinkInfo(int dataLinkId)
		{
			throw new NotSupportedException();
		}

		public string GetDataLinkExpr(int dataLinkId)
		{
			throw new NotSupportedException();
		}

		public string GetDataLinkEquivalentExpression(int dataLinkId)
		{
			throw new NotSupportedException();
		}

		public int GetFormInGroupFromCache(int taskId, int formId)
		{
			throw new NotSupportedException();
		}

		public bool IsPeriodEntity(int tableId)
		{
			return _designCache.DataDefinitionProvider.IsPeriodEntity(tableId);
		}

		public int GetKeyReferTable(FieldDefine keyField)
		{
			throw new NotSupportedException();
		}

		public string GetFieldDimensionName(FieldDefine keyField)
		{
			// Finds the owner table's run info by the field's OwnerTableID, then maps the field's
			// column name to a dimension name through it.
			TableRunInfo tblInfo = _designCache.DataDefinitionProvider.GetTableInfo(keyField.OwnerTableID);
			return tblInfo.GetDimensionName(keyField.FieldName);
		}

		public string GetTableDimension(int tableId)
		{
			return _designCache.DataDefinitionProvider.GetTableDimension(tableId);
		}

		public string GetMasterDimensionName(int masterEntityId)
		{
			return _designCache.DataDefinitionProvider.GetMasterDimensionName(masterEntityId);
		}

		/// <summary>
		/// Adds one dimension name per master entity, in the task's MasterEntitiesID order, and
		/// builds the set from them. For example, a task with three master entities adds three
		/// names before DimensionSet.ValueOf is called.
		/// </summary>
		public DimensionSet GetMasterDimensions(int taskId)
		{
			NameSet nameSet = new NameSet();
			TaskDefine taskDefine = _designCache.ViewDefinitionProvider.QueryTaskDefine(taskId);
			for (int i=0;i<taskDefine.MasterEntitiyCount;++i)
			{
				nameSet.Add(_designCache.DataDefinitionProvider.GetMasterDimensionName(taskDefine.MasterEntitiesID[i]));
			}
			return DimensionSet.ValueOf(nameSet);
		}

		/// <summary>
		/// Same walk as GetMasterDimensions, but drops the dimension literally named "时期" (period).
		/// </summary>
		public DimensionSet GetMasterDimensionsExceptPeriod(int taskId)
		{
			NameSet nameSet = new NameSet();
			TaskDefine taskDefine = _designCache.ViewDefinitionProvider.QueryTaskDefine(taskId);
			for (int i = 0; i < taskDefine.MasterEntitiyCount; ++i)
			{
				string dimensionName = _designCache.DataDefinitionProvider.GetMasterDimensionName(taskDefine.MasterEntitiesID[i]);
				// The comparison is an exact, case-sensitive string match. A null name is not
				// equal to the literal, so it still reaches nameSet.Add. For example, masters
				// mapping to a unit dimension and "时期" leave only the unit dimension in the set.
				if (!"时期".Equals(dimensionName))
				{
					nameSet.Add(dimensionName);
				}
			}
			return DimensionSet.ValueOf(nameSet);
		}

		/// <summary>
		/// Formula, expression and SQL queries from here on throw NotSupportedException, so callers
		/// must not rely on them at design time.
		/// </summary>
		public string GetMasterEntitiesQuerySql(int taskId, string workPeriod)
		{
			throw new NotSupportedException();
		}

		public RelatedFormulas GetRelatedFormulas(int taskId, int fmlSchemeId, int dataLinkId)
		{
			throw new NotSupportedException();
		}

		public List<CalcFormulaInfo> GetDataLinkCalcInfos(int taskId, int fmlSchemeId, int dataLinkId)
		{
			throw new NotSupportedException();
		}

		public RelatedFormulas GetRelatedFormulasByField(int taskId, int fmlSchemeId, int fieldId)
		{
			throw new NotSupportedException();
		}

		public List<int> GetAutoCalcDataLinks(int taskId, int fmlSchemeId, int formId)
		{
			throw new NotSupportedException();
		}

		public int JudegExpressionResultType(int taskId,string expression)
		{
			throw new NotSupportedException();
		}

		public DimensionSet GetExpressionDimensions(int taskId, string expression)
		{
			throw new NotSupportedException();
		}

		public List<string> GetExpressionTableNames(int taskId, string expression)
		{
			throw new NotSupportedException();
		}

		public List<DataLinkDefine> GetExpressionDataLinks(int taskId, string expression)
		{
			throw new NotSupportedException();
		}

		public List<DataLinkDefine> GetExpressionClickLinks(string expression, int defaultTaskId, string defaultFormName, int clickPos)
		{
			throw new NotSupportedException();
		}

		public List<FieldDefine> GetFormulaNonMasterKeyFields(int formulaId, string wildcardValue)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// 公式校验
		/// </summary>
		/// <param name="exprType">公式类型</param>
		/// <param name="taskId">任务ID</param>
		/// <param name="formId">表单ID</param>
		/// <param name="mainExpression">主表达式</param>
		/// <param name="subExpression">公式条件</param>
		/// <returns>提示消息</returns>
		[Obsolete("请使用IFormulaSyntaxChecker接口进行公式校验", true)]
		public string SyntaxCheck(ExprType exprType, int taskId, int formId, string mainExpression, string subExpression)
		{
			// The Obsolete attribute is marked as an error, so any compiled call is rejected. The
			// throw only covers calls that bypass the compiler, such as reflection, and repeats
			// the pointer to IFormulaSyntaxChecker.
			throw new NotSupportedException("请使用IFormulaSyntaxChecker接口进行公式校验");
		}

		public List<FieldDefine[]> ExtractFieldMapByFormula(string calcExpression, int defaultTaskId, string defaultFormName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Entity validity and entity cache reset depend on data areas and periods, which this
		/// class does not handle, so both throw.
		/// </summary>
		public bool IsEntityValidOnPeriod(string dataAreaCode, string dimensionName, object entityKey, string dataPeriod, int taskId)
		{
			throw new NotSupportedException();
		}

		public void ResetEntityCache(int entityTableId, string dataAreaCode)
		{
			throw new NotSupportedException();
		}

		public string ValidateCwFormula(string expression, int defaultTaskId, string defaultFormName)
		{
			throw new NotSupportedException();
		}

		public FormulaDefine QuerySystemFormula(int formulaId)
		{
			throw new NotSupportedException();
		}

		public bool HasGradeWarning(int taskId, int schemeId, int formId)
		{
			throw new NotSupportedException();
		}

		public EntityViewDefine QueryDwzdmEntityViewInTask(int taskId)
		{
			throw new NotSupportedException();
		}

		public EntityViewDefine QuerySqEntityViewInTask(int taskId)
		{
			throw new NotSupportedException();
		}

		public bool IsTaskMasterKeysRefDw(int taskId, out int entityViewId)
		{
			throw new NotSupportedException();
		}

		public ICollection<string> GetVarCodesInFormScheme(int taskId, int schemeId, int formId, bool isCalc)
		{
			throw new NotSupportedException();
		}

		public ICollection<string> GetVarCodesInFormula(int taskId, int schemeId, int formId, int formulaId, bool isCalc)
		{
			throw new NotSupportedException();
		}

		#endregion

		/// <summary>
		/// Returns every dimension of the field's owner table, not only the one the field maps to.
		/// Returns null when the provider has no run info for that table.
		/// </summary>
		public DimensionSet GetFieldDimensions(FieldDefine fieldDefine)
		{
			TableRunInfo tableInfo = _designCache.DataDefinitionProvider.GetTableInfo(fieldDefine.OwnerTableID);
			if (tableInfo!=null)
			{
				return tableInfo.Dimensions;
			}
			return null;
		}

		public bool IsKeyField(FieldDefine fieldDefine)
		{
			TableRunInfo tableInfo = _designCache.DataDefinitionProvider.GetTableInfo(fieldDefine.OwnerTableID);
			// Short-circuits to false when the owner table is unknown, so an unregistered table
			// never throws here.
			return tableInfo!=null && tableInfo.IsKeyField(fieldDefine);
		}

		public FieldDefine GetDimensionField(string tableName, string dimensionName)
		{
			// Looks the table up by name rather than ID. Returns null when either the table or the
			// dimension is not found, assuming GetDimensionField returns null for an unknown name.
			TableRunInfo tableInfo = _designCache.DataDefinitionProvider.GetTableInfo(tableName);
			if (tableInfo!=null)
			{
				return tableInfo.GetDimensionField(dimensionName);
			}
			return null;
		}

		/// <summary>
		/// Formula expression and system formula lookups are not available here either, so both
		/// remaining members throw.
		/// </summary>
		public List<Expression> GetFormulaExpressions(int taskId, int schemeId, int formId, List<int> formulaIds, bool isCalc)
		{
			throw new NotSupportedException();
		}

		public FormulaDefine QuerySystemFormula(int taskId, int schemeId, int formId, int formulaId)
		{
			throw new NotSupportedException();
		}
	}
}
