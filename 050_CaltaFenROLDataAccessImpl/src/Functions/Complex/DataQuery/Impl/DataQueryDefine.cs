/*
 * Collects and validates the definition of one named data query, then turns it into an executable
 * query. The constructor takes the defining node. Each later node arrives through one of the
 * visitor methods, which checks it against what is already recorded, updates the field maps and
 * appends it to _allNodes. The first BuildQuery seals the definition through FinishDefine, and
 * every node offered after that is rejected. BuildQuery then picks a plain or grouping query and
 * replays the recorded nodes into it in arrival order. Methods that add state check under the
 * upgradeable lock and change state under the write lock, while lookups take the read lock.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Text;
	using System.Threading;
	using CaltaFen.ROL.DataAccess.Impl.Expressions;
	using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums;

	internal sealed class DataQueryDefine : IEBDQDefiningFuncVisitor
	{
		/// <summary>
		/// Once true it never goes back to false. It is volatile so BuildQuery and ToString can
		/// test it without the lock.
		/// </summary>
		private volatile bool _finished = false;
		private readonly List<EBDQ_DefiningFunctionNode> _allNodes = new List<EBDQ_DefiningFunctionNode>();
		private readonly Dictionary<string, int> _fieldName2Type = new Dictionary<string, int>();
		/// <summary>
		/// Column position of each field, counting from 0 in the order fields were added. For
		/// example, AddField "A" followed by an AddFields with two expressions gives A=0, "1"=1 and
		/// "2"=2, which is also the order in which the replay in BuildQuery adds columns.
		/// </summary>
		private readonly Dictionary<string, int> _fieldName2Index = new Dictionary<string, int>();
		private readonly Dictionary<string, EntityScope> _entity2Scope = new Dictionary<string, EntityScope>();
		/// <summary>
		/// Stays the Empty instance unless FinishDefine found group-by fields. BuildQuery compares
		/// it with Empty by reference to choose the query type.
		/// </summary>
		private volatile ReadOnlyCollection<string> _groupByFieldNames = Empty;
		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
		/// <summary>
		/// Holds bookkeeping needed only while nodes are still accepted. FinishDefine sets it to
		/// null, so it may be used only while _finished is false.
		/// </summary>
		private volatile TempObject _temp = new TempObject();

		static readonly ReadOnlyCollection<string> Empty = new ReadOnlyCollection<string>(new List<string>(0));

		private class TempObject
		{
			internal volatile DQ_SetRowFilterNode _rowFilterNode;
			internal volatile DQ_SetSummarizingMethodNode _summarizingMethodNode;
			internal volatile int _nextFieldIndex;
			internal readonly List<string> _groupByFiedls = new List<string>(4);
			internal readonly HashSet<string> _fieldExpressions = new HashSet<string>();
			internal readonly HashSet<DQ_SetMasterKeyNode> _masterKeyNodes = new HashSet<DQ_SetMasterKeyNode>();
			internal readonly HashSet<DQ_SetFieldGatherTypeNode> _fieldGatherTypeNodes = new HashSet<DQ_SetFieldGatherTypeNode>();
			/// <summary>
			/// Numbers the fields added through AddFields, which are named "1", "2", ... in order
			/// across all such nodes.
			/// </summary>
			internal volatile int _nextAutoFieldName = 1;
		}

		/// <summary>
		/// The defining node always sits at index 0 of _allNodes. QueryName reads it from there,
		/// and BuildQuery skips it during replay.
		/// </summary>
		internal DataQueryDefine(DefineDataQueryNode queryDefineNode)
		{
			if (queryDefineNode == null)
				throw new ArgumentNullException("queryDefineNode");
			_allNodes.Add(queryDefineNode);
		}

		internal string QueryName
		{
			get { return _allNodes[0].QueryName; }
		}

		/// <summary>
		/// Returns the declared type of a field. For an unknown name, the exception is thrown only
		/// after the read lock has been released.
		/// </summary>
		internal int GetFieldType(string fieldName)
		{
			_lock.EnterReadLock();
			try
			{
				int result;
				if (_fieldName2Type.TryGetValue(fieldName, out result))
					return result;
			}
			finally
			{
				_lock.ExitReadLock();
			}
			throw new DA_DefinitionNotFoundException(QueryName + "查询中的列", fieldName);
		}

		/// <summary>
		/// Same lookup as GetFieldType, but it returns the column position that DataQueryResult
		/// uses to read a row value.
		/// </summary>
		internal int GetFieldIndex(string fieldName)
		{
			_lock.EnterReadLock();
			try
			{
				int result;
				if (_fieldName2Index.TryGetValue(fieldName, out result))
					return result;
			}
			finally
			{
				_lock.ExitReadLock();
			}
			throw new DA_DefinitionNotFoundException(QueryName + "查询中的列", fieldName);
		}

		/// <summary>
		/// 获取group by的列名称(必须在定义完成后调用)
		/// </summary>
		/// <returns></returns>
		internal IList<string> GetGroupByFieldNames()
		{
			_lock.EnterReadLock();
			try
			{
				if (!_finished)
					throw new InvalidOperationException(QueryName + "查询的定义尚未完成");
				// When no group-by fields were set, this returns the shared Empty list, never
				// null.
				return _groupByFieldNames;
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Returns null for an entity with no scope set, and EBDQ_QueryManager relies on that to
		/// fall back to other keys.
		/// </summary>
		internal EntityScope FindEntityScope(string entity)
		{
			EntityScope result;
			if (!_entity2Scope.TryGetValue(entity, out result))
				result = null;
			return result;
		}

		/// <summary>
		/// Each call builds a new query object from the same recorded nodes. Only the first call
		/// also seals the definition.
		/// </summary>
		internal IExpBasedDataQuery BuildQuery(ROLExecContext rolExecContext)
		{
			if (!_finished)
				FinishDefine();

			IExpBasedDataQuery result;
			if (_groupByFieldNames == Empty)
			{
				result = new ExpBasedDataQuery(this, rolExecContext);
			}
			else
			{
				result = new ExpBasedGroupingDataQuery(this, rolExecContext);
			}
			// Replay starts at index 1 because index 0 is the DefineDataQueryNode. Replaying in
			// arrival order keeps the query's column positions aligned with _fieldName2Index.
			for (int i = 1, size = _allNodes.Count; i < size; i++)
				_allNodes[i].DoVisit(result);
			return result;
		}

		/// <summary>
		/// Seals the definition. It requires at least one field, then publishes the group-by names
		/// and drops the temporary state while holding the upgradeable lock, so a concurrent
		/// visitor method cannot interleave.
		/// </summary>
		private void FinishDefine()
		{
			_lock.EnterUpgradeableReadLock();
			try
			{
				// A query without fields is rejected even if other nodes, such as a row filter,
				// were set.
				if (_fieldName2Type.Count == 0)
					throw new DA_DefinitionNotFoundException("数据查询中的列", "任何一列");
				// Rechecked under the lock because another thread may have finished the definition
				// after BuildQuery's unlocked test.
				if (!_finished)
				{
					_lock.EnterWriteLock();
					try
					{
						List<string> groupByFiedls = _temp._groupByFiedls;
						if (groupByFiedls.Count > 0)
						{
							// AsReadOnly wraps the list itself, and nothing writes to that list
							// once _temp is dropped.
							_groupByFieldNames = groupByFiedls.AsReadOnly();
						}
						_temp = null;
						// Set last, so a reader that sees _finished (BuildQuery reads it without the
						// lock) also sees the group-by names. Every On* method calls CheckNode under
						// the upgradeable lock, held here, so no node can slip in meanwhile.
						_finished = true;
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Guards every visitor method. It rejects nodes once the definition is finished, and nodes
		/// whose query name differs from the defining node's by ordinal comparison.
		/// </summary>
		private void CheckNode(EBDQ_DefiningFunctionNode node)
		{
			if (_finished)
				throw new InvalidOperationException(QueryName + "查询定义已经完成，不能再进行扩展或修改");
			if (!String.Equals(QueryName, node.QueryName))
				throw new ArgumentException(String.Format("程序错误，公式中指定的查询名称{1}与之前定义的查询名称{0}不符。",
					QueryName, node.QueryName));
		}

		/// <summary>
		/// A second define node with the same name is always a conflict. One with a different name
		/// fails in CheckNode with ArgumentException instead.
		/// </summary>
		void IEBDQDefiningFuncVisitor.OnDefineDataQuery(DefineDataQueryNode queryDefineNode)
		{
			CheckNode(queryDefineNode);
			throw new DQ_ConflictException("数据查询定义的名称", QueryName);
		}

		/// <summary>
		/// Rejects a duplicate field name, or an expression already used by any field, including
		/// fields added through AddFields. All checks run before the write lock, so a rejected node
		/// changes nothing.
		/// </summary>
		void IEBDQDefiningFuncVisitor.OnAddField(DQ_AddFieldNode addFieldNode)
		{
			_lock.EnterUpgradeableReadLock();
			try
			{
				CheckNode(addFieldNode);
				if (_fieldName2Type.ContainsKey(addFieldNode.FieldName))
					throw new DQ_ConflictException(QueryName + "查询中的列的名称", addFieldNode.FieldName);
				else if (_temp._fieldExpressions.Contains(addFieldNode.FieldExpression))
					throw new DQ_ConflictException(QueryName + "查询中的列的表达式", addFieldNode.FieldExpression);
				else
				{
					_lock.EnterWriteLock();
					try
					{
						_fieldName2Type.Add(addFieldNode.FieldName, addFieldNode.FieldType);
						_fieldName2Index.Add(addFieldNode.FieldName, _temp._nextFieldIndex++);
						_temp._fieldExpressions.Add(addFieldNode.FieldExpression);
						_allNodes.Add(addFieldNode);
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Checks every expression, both against earlier fields and within this node, before making
		/// any change, so a batch is added whole or not at all. FieldTypes is read with the same
		/// index as FieldExpressions.
		/// </summary>
		void IEBDQDefiningFuncVisitor.OnAddFields(DQ_AddFieldsNode addFieldsNode)
		{
			_lock.EnterUpgradeableReadLock();
			try
			{
				CheckNode(addFieldsNode);
				String[] fieldExpressions = addFieldsNode.FieldExpressions;
				var dic = new HashSet<string>();
				foreach (var exp in fieldExpressions)
				{
					if(_temp._fieldExpressions.Contains(exp) || dic.Contains(exp))
						throw new DQ_ConflictException(QueryName + "查询中的列的表达式", exp);
					dic.Add(exp);
				}

				_lock.EnterWriteLock();
				{
					{
						try
						{
							var types = addFieldsNode.FieldTypes;
							for (int i = 0, size = fieldExpressions.Length; i < size; i++)
							{
								// Names continue across nodes. After two AddFields nodes of 2 and
								// 3 expressions, the names run from "1" to "5".
								string autoFieldName = _temp._nextAutoFieldName.ToString();
								_fieldName2Type.Add(autoFieldName, types[i]);
								_fieldName2Index.Add(autoFieldName, _temp._nextFieldIndex++);
								_temp._fieldExpressions.Add(fieldExpressions[i]);
								_temp._nextAutoFieldName++;
							}
							_allNodes.Add(addFieldsNode);
						}
						finally
						{
							_lock.ExitWriteLock();
						}
					}
				}
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Every name must already be a field, so a group-by node must come after the field nodes
		/// it names. Several group-by nodes accumulate, and a name may appear only once in total.
		/// </summary>
		void IEBDQDefiningFuncVisitor.OnSetGroupByFields(DQ_SetGroupByFieldsNode groupByNode)
		{
			_lock.EnterUpgradeableReadLock();
			try
			{
				CheckNode(groupByNode);
				string[] fieldNames = groupByNode.FieldNames;
				var dic = new HashSet<string>();
				foreach(string fieldName in fieldNames) {
					if (!_fieldName2Type.ContainsKey(fieldName))
						throw new DA_DefinitionNotFoundException(QueryName + "查询中的列", fieldName);
					else if (_temp._groupByFiedls.Contains(fieldName) || dic.Contains(fieldName))
						throw new DQ_ConflictException(QueryName + "查询的分组列", fieldName);
					dic.Add(fieldName);
				}
				_lock.EnterWriteLock();
				try
				{
					foreach (var fieldName in fieldNames)
					{
						_temp._groupByFiedls.Add(fieldName);
					}
					_allNodes.Add(groupByNode);
				}
				finally
				{
					_lock.ExitWriteLock();
				}
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Duplicates are judged by whatever equality DQ_SetMasterKeyNode itself defines.
		/// </summary>
		void IEBDQDefiningFuncVisitor.OnSetMasterKey(DQ_SetMasterKeyNode masterKeyNode)
		{
			_lock.EnterUpgradeableReadLock();
			try
			{
				CheckNode(masterKeyNode);
				if (_temp._masterKeyNodes.Contains(masterKeyNode))
					throw new DQ_ConflictException(QueryName + "查询中设置的主键", masterKeyNode.Key);
				else
				{
					_lock.EnterWriteLock();
					try
					{
						_temp._masterKeyNodes.Add(masterKeyNode);
						_allNodes.Add(masterKeyNode);
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// A query allows at most one row filter. A second one throws NotSupportedException rather
		/// than a conflict exception.
		/// </summary>
		void IEBDQDefiningFuncVisitor.OnSetRowFilter(DQ_SetRowFilterNode rowFilterNode)
		{
			_lock.EnterUpgradeableReadLock();
			try
			{
				CheckNode(rowFilterNode);
				if (_temp._rowFilterNode != null)
					throw new NotSupportedException(QueryName + "查询中已经设置了行过滤条件，不支持重复设置");
				else
				{
					_lock.EnterWriteLock();
					try
					{
						_temp._rowFilterNode = rowFilterNode;
						_allNodes.Add(rowFilterNode);
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Each entity name gets one scope. The empty string is also a usable key, and
		/// EBDQ_QueryManager looks it up as a fallback.
		/// </summary>
		void IEBDQDefiningFuncVisitor.OnSetEntityScope(DQ_SetEntityScopeNode entityScopeNode)
		{
			_lock.EnterUpgradeableReadLock();
			try
			{
				CheckNode(entityScopeNode);
				if (_entity2Scope.ContainsKey(entityScopeNode.Entity))
					throw new DQ_ConflictException(QueryName + "查询中设置的主体", entityScopeNode.Entity);
				else
				{
					_lock.EnterWriteLock();
					try
					{
						_entity2Scope.Add(entityScopeNode.Entity, entityScopeNode.Scope);
						_allNodes.Add(entityScopeNode);
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Allows only one summarizing node and requires group-by fields recorded earlier, so the
		/// group-by node must be visited first.
		/// </summary>
		void IEBDQDefiningFuncVisitor.OnSetSummarizingMethod(DQ_SetSummarizingMethodNode summarizingMethodNode)
		{
			_lock.EnterUpgradeableReadLock();
			try
			{
				CheckNode(summarizingMethodNode);
				if (_temp._summarizingMethodNode != null)
					throw new NotSupportedException(QueryName + "查询中已经设置了分组合计方法，不支持重复设置");
				else if (_temp._groupByFiedls.Count == 0)
					throw new NotSupportedException(QueryName + "查询中未设置分组列，便不支持针对分组的合计方法");
				else
				{
					_lock.EnterWriteLock();
					try
					{
						_temp._summarizingMethodNode = summarizingMethodNode;
						_allNodes.Add(summarizingMethodNode);
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// The field must already exist, and a gather-type node is accepted only once, as judged by
		/// the node type's own equality.
		/// </summary>
		void IEBDQDefiningFuncVisitor.OnSetFieldGatherType(DQ_SetFieldGatherTypeNode fieldGatherTypeNode)
		{
			_lock.EnterUpgradeableReadLock();
			try
			{
				CheckNode(fieldGatherTypeNode);
				if (!_fieldName2Type.ContainsKey(fieldGatherTypeNode.FieldName))
					throw new DA_DefinitionNotFoundException(QueryName + "查询中的列", fieldGatherTypeNode.FieldName);
				else if (_temp._fieldGatherTypeNodes.Contains(fieldGatherTypeNode))
					throw new DQ_ConflictException(QueryName + "查询中设置聚集类型的列", fieldGatherTypeNode.FieldName);
				else
				{
					_lock.EnterWriteLock();
					try
					{
						_temp._fieldGatherTypeNodes.Add(fieldGatherTypeNode);
						_allNodes.Add(fieldGatherTypeNode);
					}
					finally
					{
						_lock.ExitWriteLock();
					}
				}
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Once the definition is finished nothing changes any more, so the text is built without
		/// taking the lock.
		/// </summary>
		public override string ToString()
		{
			if (_finished)
				return InternalToString();
			else
			{
				_lock.EnterReadLock();
				try
				{
					return InternalToString();
				}
				finally
				{
					_lock.ExitReadLock();
				}
			}
		}

		/// <summary>
		/// Lists every recorded node in arrival order, one per line, with the define node first.
		/// </summary>
		private string InternalToString()
		{
			var sb = new StringBuilder(256);
			sb.Append("DataQuery: ");
			sb.Append(QueryName);
			sb.Append(" {\n");
			foreach (EBDQ_DefiningFunctionNode node in _allNodes)
			{
				sb.Append("    ");
				sb.Append(node);
				sb.Append('\n');
			}
			sb.Append('}');
			return sb.ToString();
		}
	}
}
