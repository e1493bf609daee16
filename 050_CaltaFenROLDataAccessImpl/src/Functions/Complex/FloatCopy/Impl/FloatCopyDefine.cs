/*
 * Collects every declaration made for one float-copy identifier by visiting defining-function
 * nodes, then freezes them into one FloatCopyInfo. Each visitor callback first checks that the
 * node's FCID matches. It then takes the upgradeable read lock and either records a first value or
 * confirms that a repeated declaration agrees, throwing on any conflict. Field maps and source
 * order-bys are collected in first-seen order, and repeats are skipped. ToInfo builds the result
 * once and caches it, so declarations visited after that first call are not reflected in what it
 * returns.
 */
using System.Collections.ObjectModel;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Enums;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Impl
{
	/// <summary>
	/// FloatCopy的自动定义函数根定义的声明节点解析信息。
	/// </summary>
	internal sealed class FloatCopyDefine : IFCDefiningFuncVisitor
	{
		private static readonly String[] EmptyStringArray = new String[0];
		private static readonly IList<IOrderBy> EmptyOrderByList = new ReadOnlyCollection<IOrderBy>(new List<IOrderBy>(0));
		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
		/// <summary>
		/// Holds upper-cased "src&gt;|&lt;dest" keys, so a field map declared more than once is
		/// added to _fieldMaps only once.
		/// </summary>
		private readonly HashSet<String> _maps = new HashSet<String>();
		private readonly DefineFloatCopyNode _defineNode;
		private readonly String _fcid;
		private readonly String _src;
		private readonly String _dest;
		private volatile String _condition;
		private volatile Method _method;
		private volatile String[] _keyFields;
		private volatile List<IFieldMap> _fieldMaps = new List<IFieldMap>();
		private volatile Boolean _autoMapFields;
		/// <summary>
		/// Tells "never declared" apart from "declared false", since _autoMapFields already
		/// defaults to false; _isClearFirstlySet does the same for the clear settings.
		/// </summary>
		private volatile Boolean _isAutoMapFieldsSet;
		private volatile Boolean _clearFirstly;
		private volatile String _clearCondition;
		private volatile Boolean _isClearFirstlySet;
		private volatile String[] _srcPeriodParts;
		private volatile List<IOrderBy> _srcOrderBys;
		/// <summary>
		/// Once true, ToInfo returns _info without building it again or taking the lock.
		/// </summary>
		private volatile Boolean _finished;
		private volatile FloatCopyInfo _info;
		/// <summary>
		/// Keyed by upper-cased field name, so "amt" and "AMT" count as the same order-by field.
		/// </summary>
		private volatile Dictionary<String, FC_AddSrcOrderByNode> _srcOrderBysMap;

		internal FloatCopyDefine(DefineFloatCopyNode defineFloatCopyNode)
		{
			if (defineFloatCopyNode == null) { throw new ArgumentNullException("defineFloatCopyNode"); }
			this._defineNode = defineFloatCopyNode;
			this._fcid = defineFloatCopyNode.FCID;
			this._src = defineFloatCopyNode.Src;
			this._dest = defineFloatCopyNode.Dest;
		}

		/// <summary>
		/// Uses double-checked caching: a lock-free fast path, then a re-check under the
		/// upgradeable lock, so only one thread builds the info while others still read without
		/// blocking.
		/// </summary>
		internal FloatCopyInfo ToInfo()
		{
			if (this._finished) { return this._info; }
			this._lock.EnterUpgradeableReadLock();
			try
			{
				if (this._finished) { return this._info; }
				String fcid = this._fcid;
				String src = this._src;
				String dest = this._dest;
				String condition = this._condition;
				Boolean clearFirstly = this._clearFirstly;
				String clearCondition = this._clearCondition;
				Boolean autoMapFields = this._autoMapFields;
				Method method = this._method;
				// Absent arrays become the shared empty array; present ones are cloned so the info
				// does not share the stored array instance.
				String[] keyFields = this._keyFields == null ? EmptyStringArray : (String[])this._keyFields.Clone();
				ReadOnlyCollection<IFieldMap> fieldMaps = this._fieldMaps.AsReadOnly();
				String[] srcPeriodParts = this._srcPeriodParts == null ? EmptyStringArray : (String[])this._srcPeriodParts.Clone();
				IList<IOrderBy> srcOrderBys = this._srcOrderBys ?? EmptyOrderByList;
				FloatCopyInfo result = new FloatCopyInfo(fcid, src, dest, condition, clearFirstly, clearCondition, autoMapFields, method, keyFields, fieldMaps, srcPeriodParts, srcOrderBys);
				this._info = result;
				this._finished = true;
				return result;
			}
			finally
			{
				this._lock.ExitUpgradeableReadLock();
			}
		}

		private void CheckNode(FC_DefiningFunctionNode fcDefFuncNode)
		{
			// In the message, placeholder {1} is the incoming FCID and {0} is the one this
			// definition was built with.
			if (!String.Equals(this._fcid, fcDefFuncNode.FCID)) { throw new ArgumentException(String.Format("程序错误，公式中指定的浮动行拷贝标识{1}与之前定义的标识{0}不符。", this._fcid, fcDefFuncNode.FCID)); }
		}

		private static String ToUpper(String str)
		{
			// Keeps null as null, so two absent conditions still compare equal in OnCondition.
			return str == null ? null : str.ToUpper();
		}

		void IFCDefiningFuncVisitor.OnDefineFloatCopy(DefineFloatCopyNode defineFloatCopyNode)
		{
			this.CheckNode(defineFloatCopyNode);
			// Only the exact node given to the constructor is accepted; any other
			// DefineFloatCopyNode with the same FCID is treated as a duplicate definition.
			if (!ReferenceEquals(defineFloatCopyNode, this._defineNode)) { throw new Exception(String.Format("浮动行拷贝（{0}）不能重复定义", this._fcid)); }
		}

		void IFCDefiningFuncVisitor.OnCondition(FC_ConditionNode conditionNode)
		{
			this.CheckNode(conditionNode);
			this._lock.EnterUpgradeableReadLock();
			try
			{
				// The first non-null value wins; if the first FilterExpression is null, the field
				// stays null and a later call can still set it. Repeats are compared ignoring
				// case, so "A=1" matches "a=1".
				if (this._condition == null)
				{
					this._lock.EnterWriteLock();
					try { this._condition = conditionNode.FilterExpression; }
					finally { this._lock.ExitWriteLock(); }
				}
				else if (!String.Equals(ToUpper(this._condition), ToUpper(conditionNode.FilterExpression))) { throw new Exception(String.Format("浮动行拷贝（{0}）的过滤条件不能重定义（已有的：{1}；新的：{2}）", this._fcid, this._condition, conditionNode.FilterExpression)); }
			}
			finally { this._lock.ExitUpgradeableReadLock(); }
		}

		void IFCDefiningFuncVisitor.OnMethod(FC_MethodNode methodNode)
		{
			this.CheckNode(methodNode);
			this._lock.EnterUpgradeableReadLock();
			try
			{
				if (this._method == null)
				{
					this._lock.EnterWriteLock();
					try { this._method = methodNode.Method; }
					finally { this._lock.ExitWriteLock(); }
				}
				else if (!ReferenceEquals(this._method, methodNode.Method)) { throw new Exception(String.Format("浮动行拷贝（{0}）的目标处理方法不能重定义（已有的：{1}；新的：{2}）", this._fcid, this._method.Name, methodNode.Method.Name)); }
			}
			finally { this._lock.ExitUpgradeableReadLock(); }
		}

		/// <summary>
		/// Joins with commas and trims the trailing one: {"A","B"} builds "A,B," and becomes "A,B".
		/// Null or empty input gives "". The join keeps the order, so {"B","A"} does not match
		/// {"A","B"}.
		/// </summary>
		private static String ToOneString(String[] keys)
		{
			if (keys == null || keys.Length == 0) { return String.Empty; }
			StringBuilder sb = new StringBuilder();
			foreach (String key in keys)
			{
				sb.Append(key).Append(',');
			}
			--sb.Length;
			return sb.ToString();
		}

		void IFCDefiningFuncVisitor.OnKeyFields(FC_KeyFieldsNode keyFieldsNode)
		{
			this.CheckNode(keyFieldsNode);
			this._lock.EnterUpgradeableReadLock();
			try
			{
				// A null stored array means not yet declared; a node carrying null therefore
				// leaves the next call free to set it again.
				if (this._keyFields == null)
				{
					this._lock.EnterWriteLock();
					try { this._keyFields = keyFieldsNode.KeyFields; }
					finally { this._lock.ExitWriteLock(); }
				}
				else
				{
					String h = ToOneString(this._keyFields);
					String currentKey = ToOneString(keyFieldsNode.KeyFields);
					if (!String.Equals(h.ToUpper(), currentKey.ToUpper())) { throw new Exception(String.Format("浮动行拷贝（{0}）的行覆盖依据不能重定义（已有的：{1}；新的：{2}）", this._fcid, h, currentKey)); }
				}
			}
			finally { this._lock.ExitUpgradeableReadLock(); }
		}

		void IFCDefiningFuncVisitor.OnFieldMap(FC_FieldMapNode fieldMapNode)
		{
			this.CheckNode(fieldMapNode);
			// Example: source "Amt" to destination "Qty" gives the key "AMT>|<QTY". The match
			// ignores case, but the pair's direction counts.
			String key = (fieldMapNode.SrcFieldName + ">|<" + fieldMapNode.DestFieldName).ToUpper();
			this._lock.EnterUpgradeableReadLock();
			try
			{
				// Repeats are dropped silently; the return still releases the read lock through
				// finally.
				if (this._maps.Contains(key)) { return; }
				this._lock.EnterWriteLock();
				try
				{
					this._maps.Add(key);
					this._fieldMaps.Add(fieldMapNode);
				}
				finally { this._lock.ExitWriteLock(); }
			}
			finally { this._lock.ExitUpgradeableReadLock(); }
		}

		void IFCDefiningFuncVisitor.OnAutoMapFields(FC_AutoMapFieldsNode autoMapFieldsNode)
		{
			this.CheckNode(autoMapFieldsNode);
			this._lock.EnterUpgradeableReadLock();
			try
			{
				if (!this._isAutoMapFieldsSet)
				{
					this._lock.EnterWriteLock();
					try
					{
						this._autoMapFields = autoMapFieldsNode.IsAuto;
						this._isAutoMapFieldsSet = true;
					}
					finally { this._lock.ExitWriteLock(); }
				}
				// Runs after a first set too, where it trivially passes; on a later call a
				// different IsAuto throws.
				if (this._autoMapFields != autoMapFieldsNode.IsAuto) { throw new Exception(String.Format("浮动行拷贝（{0}）是否自动映射指标不能重定义（已有的：{1}；新的：{2}）", this._fcid, this._autoMapFields, autoMapFieldsNode.IsAuto)); }
			}
			finally { this._lock.ExitUpgradeableReadLock(); }
		}

		void IFCDefiningFuncVisitor.OnClearFirstly(FC_ClearFirstlyNode clearFirstlyNode)
		{
			this.CheckNode(clearFirstlyNode);
			this._lock.EnterUpgradeableReadLock();
			try
			{
				// Both the flag and the clear condition are fixed together on first sight. Later
				// calls compare the condition with case-sensitive string inequality, unlike the
				// case-insensitive filter condition.
				if (!this._isClearFirstlySet)
				{
					this._lock.EnterWriteLock();
					try
					{
						this._clearFirstly = clearFirstlyNode.IsClearFirstly;
						this._clearCondition = clearFirstlyNode.ClearCondition;
						this._isClearFirstlySet = true;
					}
					finally { this._lock.ExitWriteLock(); }
				}
				else if (this._clearFirstly != clearFirstlyNode.IsClearFirstly || this._clearCondition != clearFirstlyNode.ClearCondition) { throw new Exception(String.Format("浮动行拷贝（{0}）是否清除目标原有数据不能重定义（已有的：{1},{2}；新的：{3},{4}）", this._fcid, this._clearFirstly, this._clearCondition, clearFirstlyNode.IsClearFirstly, clearFirstlyNode.ClearCondition)); }
			}
			finally { this._lock.ExitUpgradeableReadLock(); }
		}

		void IFCDefiningFuncVisitor.OnSrcPeriod(FC_SrcPeriodNode srcPeriodNode)
		{
			this.CheckNode(srcPeriodNode);
			this._lock.EnterUpgradeableReadLock();
			try
			{
				// Same first-wins rule as key fields; repeats must match ignoring case and in the
				// same order.
				if (this._srcPeriodParts == null)
				{
					this._lock.EnterWriteLock();
					try { this._srcPeriodParts = srcPeriodNode.PeriodParts; }
					finally { this._lock.ExitWriteLock(); }
				}
				else
				{
					String h = ToOneString(this._srcPeriodParts);
					String currentPeriod = ToOneString(srcPeriodNode.PeriodParts);
					if (!String.Equals(h.ToUpper(), currentPeriod.ToUpper())) { throw new Exception(String.Format("浮动行拷贝（{0}）的源时期不能重定义（已有的：{1}；新的：{2}）", this._fcid, h, currentPeriod)); }
				}
			}
			finally { this._lock.ExitUpgradeableReadLock(); }
		}

        void IFCDefiningFuncVisitor.OnAddSrcOrderBy(FC_AddSrcOrderByNode addSrcOrderByNode)
        {
            this.CheckNode(addSrcOrderByNode);
            // Upper-casing the name makes order-by fields compare ignoring case; the upper-cased
            // name is also what the conflict message shows.
            String upperName = addSrcOrderByNode.FieldName.ToUpper();
            this._lock.EnterUpgradeableReadLock();
            try
            {
                Dictionary<String, FC_AddSrcOrderByNode> map = _srcOrderBysMap;
                FC_AddSrcOrderByNode node;
                // The map is built under only the upgradeable lock; ReaderWriterLockSlim lets one
                // thread at a time hold that mode, so two callbacks cannot change the map
                // together.
                if (map == null)
                {
                    map = new Dictionary<string, FC_AddSrcOrderByNode>();
                    map.Add(upperName, addSrcOrderByNode);
                    _srcOrderBysMap = map;
                }
                else if (map.TryGetValue(upperName, out node))
                {
                    // The same field with the same direction is a no-op and is not added to the
                    // list again; an opposite direction throws.
                    if (node.IsDescending == addSrcOrderByNode.IsDescending)
                    {
                        return;
                    }
                    throw new Exception(String.Format("浮动行拷贝（{0}）的源查询排序字段（{1}）不能重定义（已有的：{2}；新的：{3}）", this._fcid, upperName, node.IsDescending, addSrcOrderByNode.IsDescending));
                }
                else
                {
                    map.Add(upperName, addSrcOrderByNode);
                }
                // Only a field seen for the first time reaches here, so _srcOrderBys keeps
                // first-declaration order with no repeated fields.
                this._lock.EnterWriteLock();
                try
                {
                    // Created lazily; while it is still null, ToInfo substitutes the shared empty
                    // read-only list.
                    if (_srcOrderBys == null)
                    {
                        _srcOrderBys = new List<IOrderBy>();
                    }
                    _srcOrderBys.Add(addSrcOrderByNode);
                }
                finally
                {
                    this._lock.ExitWriteLock();
                }
            }
            finally
            {
                this._lock.ExitUpgradeableReadLock();
            }
        }
    }
}
