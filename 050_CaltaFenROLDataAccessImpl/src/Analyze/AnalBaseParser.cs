/*
 * Builds the expression parser used for micro-analysis tasks. The constructor installs the default
 * syntax and registers the ROL functions, then registers two data finders and a substitute parser.
 * Those objects come from abstract members that a derived class supplies. processAsDynamicData
 * post-processes each dynamic data node the base parser produces. It wraps the node in an
 * AnalFunctionNode when the node reads data that is not keyed by the analysis task's master
 * entities. That check uses definition lookups supplied by the derived class and a lazily built
 * list of master business-key field ids.
 */
using System;
using System.Collections.Generic;

using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.functions;
using com.miletra.expression.functions.stat;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.var;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Analyze;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.ROL.DataAccess.Impl.Var;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression.Functions;
using CaltaFen.ROL.DataAccess.Definitions;
using System.Linq;
namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
	/// <summary>
	/// 微观分析Expression解析器基类
	/// </summary>
	public abstract class AnalBaseParser : Parser
	{
		/// <summary>
		/// 微观分析任务ID
		/// </summary>
		protected readonly int _analTaskId;
		/// <summary>
		/// 一户式基表任务ID
		/// </summary>
		protected readonly int _baseTaskId;
		/// <summary>
		/// 基表是否为微观分析的Master实体
		/// </summary>
		protected readonly bool _baseTaskIsAnalTask;

		/// <summary>
		/// Business-key field ids of the analysis task's master entities, each resolved to the end
		/// of its refer chain. AnalTaskMasterKeys fills this once on first access and reuses it for
		/// the parser's lifetime.
		/// </summary>
		private List<int> _analTaskMasterKeys;
		/// <summary>
		/// 数据存取等操作中用到的Cache对象
		/// </summary>
		protected readonly object _cache;

		/// <summary>
		/// 初始化<see cref="AnalBaseParser"/>的新实例
		/// </summary>
		/// <param name="analTaskId">微观分析任务</param>
		/// <param name="baseTaskId">一户式任务</param>
		protected AnalBaseParser(int analTaskId, int baseTaskId, object cache)
		{
			// Assigned before the registrations below. The abstract getters called there run the
			// derived overrides before any derived constructor body, and those overrides may read
			// _cache.
			this._cache = cache;
			this._baseTaskId = baseTaskId;
			this.Syntax = new ExpressionSyntax();
			Parser.initDefaultSyntax(this.Syntax);
			#region ROL函数注册
			this.Syntax.registerFunction(new Sum());
			this.Syntax.registerFunction(new Min());
			this.Syntax.registerFunction(new Max());
			this.Syntax.registerFunction(new Last());
			this.Syntax.registerFunction(new First());

			this.Syntax.registerFunction(new Count());
			this.Syntax.registerFunction(new CountIgnoreZero());
			this.Syntax.registerFunction(new CountIncludeNull());
			this.Syntax.registerFunction(new Avg());
			this.Syntax.registerFunction(new AvgIgnoreZero());
			this.Syntax.registerFunction(new AvgIncludeNull());
			//集合
			this.Syntax.registerFunction(new List());
			//枚举项合计函数
			this.Syntax.registerFunction(new NewStringOrder());
			//ROL扩展函数
			this.Syntax.registerFunction(new Eval(QueryAllocator));
			// These extension functions capture the objects returned by QueryAllocator and
			// FormCacheGetter when they are constructed, so the derived getters must already work
			// at this point.
			this.Syntax.registerFunction(new Evaluate(QueryAllocator));
			this.Syntax.registerFunction(new ComplexEval(QueryAllocator));
			this.Syntax.registerFunction(new ExistData(FormCacheGetter));

			//微观分析任务支持的函数
			this.Syntax.registerFunction(new GradeWarning());

			this.Syntax.registerFunction(new UpperBenchMark());
			this.Syntax.registerFunction(new LowerBenchMark());
			this.Syntax.registerFunction(new AvgRate());
			this.Syntax.registerFunction(new UpperBenchMarkRate());
			this.Syntax.registerFunction(new LowerBenchMarkRate());

			this.Syntax.registerFunction(new InSameEg());
			this.Syntax.registerFunction(new InEg());
			#endregion 解析函数定义

			// _analTaskId is set before the data finders are fetched below, because a derived
			// AnalParserDataFinder may build its finder from it. When both ids are equal,
			// NeedAnalFunctionNodeWrapper always returns false, so no node is ever wrapped.
			this._analTaskId = analTaskId;
			this._baseTaskIsAnalTask = this._analTaskId == baseTaskId;

			// The analysis finder is registered first, then the general finder, then the
			// compatible parser as a substitute parser.
			this.registerDataFinder(this.AnalParserDataFinder);
			this.registerDataFinder(this.DataFinder);
			this.registerSubstituteParser(this.NbCompatibleParser);
		}

		/// <summary>
		/// 初始化一个 <see cref="AnalBaseParser"/> 实例
		/// </summary>
		/// <param name="syntax">自定义语法</param>
		protected AnalBaseParser(ExpressionSyntax syntax)
			: base(syntax)
		{
		}

        /// <summary>
        /// 兼容6.1.0的解析器对象，此解析器实例会被注册到当前解析器的子解析器列表中，用于解析6.1.0的数据链接或6.1.0的返回值函数
        /// </summary>
        protected abstract LocalParser NbCompatibleParser { get; }

        /// <summary>
        /// 获取微观分析专用解析的DataFinder
        /// </summary>
		/// <remarks>可以返回<see cref="AnalParserDataFinder"/></remarks>
        protected abstract DynamicDataFinder AnalParserDataFinder
        {
            get;
        }
        /// <summary>
        /// 获取数据取数查找器
        /// </summary>
		/// <remarks>可以返回<see cref="DataFinder"/></remarks>
        protected abstract DynamicDataFinder DataFinder
        {
            get;
        }

        /// <summary>
		/// 拼表缓存提供者
		/// </summary>
        protected abstract IFormCacheGetter FormCacheGetter
		{
			get;
		}
        /// <summary>
        /// 由节点中提取数据链接
        /// </summary>
        /// <param name="node">指定的节点</param>
        /// <returns>返回节点的数据链接，如果不存在返回null</returns>
        protected abstract DataLinkDefine ExtractDataLink(Node node);
		/// <summary>
		/// 动态数据容器，用于保存解析中包含的动态数据
		/// </summary>
		protected abstract QueryAllocator QueryAllocator
		{
			get;
		}

		/// <summary>
		/// 解析动态数据
		/// </summary>
		/// <remarks>此重写方法增加了微观分析的相关处理 </remarks>
		/// <see cref="Node"/>
		/// <exception cref="ArgumentException">prefix 不能为 null 或 empty</exception>
		public override Node processAsDynamicData(string prefix, Node previousNode)
		{
			// The base parser builds the node first. Only its result is inspected, so any node
			// passes through unchanged unless NeedAnalFunctionNodeWrapper says otherwise.
			var node = base.processAsDynamicData(prefix, previousNode);
			if (this.NeedAnalFunctionNodeWrapper(node))
			{
				// The original node becomes the wrapper's only parameter, and the wrapper is
				// returned in its place.
				var analNode = new AnalFunctionNode();
				analNode.Parameters.append(node);
				return analNode;
			}
			return node;
		}

		/// <summary>
		/// Decides whether a node reads data that is not keyed like the analysis task. A node with
		/// a data link is judged only by that link's task. Otherwise the business keys of the
		/// node's table are compared with the master keys.
		/// </summary>
		private bool NeedAnalFunctionNodeWrapper(Node node)
		{
			if (this._baseTaskIsAnalTask)
			{
				return false;
			}
			var dynaNode = node as DynamicDataNode;
			if (dynaNode == null)
			{
				return false;
			}
			var dataLink = this.ExtractDataLink(dynaNode);
			if (dataLink != null)
			{
				// Wrap when the link does not belong to the analysis task.
				return !this.DataLinkIsInTask(dataLink, this._analTaskId);
			}
			var queryField = dynaNode.QueryField;
			// A field node with no prepared query field gets one allocated from its query info, so
			// that its table can still be looked up.
			if (queryField == null && dynaNode is FieldDataNode)
			{
				var fieldQueryInfo = ((FieldDataNode)dynaNode).FieldQueryInfo;
				queryField = this.QueryAllocator.AllocField(fieldQueryInfo.TableName, fieldQueryInfo.FieldName, fieldQueryInfo.DataType
					, fieldQueryInfo.TableDimensions);
			}
			if (queryField == null)
			{
				return false;
			}
			var tbDefine = this.GetTableByTableName(queryField.TableName);

			var fieldIdSet = new HashSet<int>();
			// Business keys are resolved through their refer chains, so a key that refers to a
			// master key counts as that master key.
			foreach (var bizKeyFieldId in tbDefine.BizKeyFieldsID)
			{
				fieldIdSet.Add(this.TryGetReferedFieldId(bizKeyFieldId));
			}
			// Wrap as soon as one master key is missing. Example: master keys {10, 11} and table
			// keys resolving to {10} gives a wrap because 11 is absent. With no master keys the
			// node is never wrapped.
			foreach (var mstKeyFieldId in this.AnalTaskMasterKeys)
			{
				if (!fieldIdSet.Contains(mstKeyFieldId))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Follows ReferField from fieldId while FindField finds a field and returns the last ID
		/// found. Example: 7 refers to 4, and 4 refers to an id FindField cannot resolve, so the
		/// result is 4. If fieldId itself is not found, it is returned unchanged.
		/// </summary>
		private int TryGetReferedFieldId(int fieldId)
		{
			var result = fieldId;
			for (var field = this.FindField(result); field != null; field = this.FindField(field.ReferField))
			{
				result = field.ID;
			}
			return result;
		}
		private IEnumerable<int> AnalTaskMasterKeys
		{
			get
			{
				// Built on first access. Each master entity view's table contributes all of its
				// resolved business keys, and duplicates are kept.
				if (this._analTaskMasterKeys == null)
				{
					var anaTask = this.GetTask(this._analTaskId);
					this._analTaskMasterKeys = new List<int>();
					foreach (var mstEntityId in anaTask.MasterEntitiesID)
					{
						var ev = this.QueryEntityView(mstEntityId);
						var tbDefine = this.GetTableDefine(ev.TableID);
						foreach (var bizkeyId in tbDefine.BizKeyFieldsID)
						{
							this._analTaskMasterKeys.Add(this.TryGetReferedFieldId(bizkeyId));
						}
					}
				}
				return this._analTaskMasterKeys;
			}
		}

		/// <summary>
		/// Definition lookups supplied by the derived class. The key check above calls them during
		/// parsing; GetTask and QueryEntityView are called only when AnalTaskMasterKeys is first
		/// built.
		/// </summary>
		protected abstract TableDefine GetTableByTableName(string tableName);
		protected abstract FieldDefine FindField(int fieldId);
		protected abstract TaskDefine GetTask(int taskId);
		protected abstract TableDefine GetTableDefine(int tableId);
		protected abstract bool DataLinkIsInTask(DataLinkDefine dataLink, int taskId);
		protected abstract EntityViewDefine QueryEntityView(int entityViewId);
	}
}
