/*
 * Design-time form of the micro-analysis parser. It resolves every hook of the base parser from
 * the cache object passed to the constructor, which must be a DesignDefinitionsProvider. The data
 * finders and form cache getter are created on first request and reused afterwards. Entity views
 * are the exception: they come from a newly created definitions manager rather than from that
 * cache.
 */
using System;

using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Definitions.DesignTime;
using CaltaFen.ROL.DataAccess.Impl.Analyze;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.DataAccess.Impl.Definitions.DesignTime;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.ROL.Definitions.Expression.Functions;
using CaltaFen.ROL.DataAccess.Impl.Var;
using CaltaFen.ROL.DataAccess.Definitions;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.FormulaParser;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.FormulaParser
{
	/// <summary>
	/// 设计态微观分析公式解析器
	/// </summary>
	class DesignAnalParser : AnalBaseParser
	{
		private DesignDefinitionsProvider _definitionsCache;
		private DynamicDataFinder _analParserDataFinder;
		private DynamicDataFinder _dataFinder;
		private IFormCacheGetter _formCacheGetter;

		/// <summary>
		/// 初始化一个 <see cref="DesignAnalParser"/> 实例
		/// </summary>
		/// <param name="analTaskId">微观分析任务ID</param>
		/// <param name="baseTaskId">一户式基表任务ID</param>
		public DesignAnalParser(int analTaskId, int baseTaskId, object cache)
			: base(analTaskId, baseTaskId, cache)
		{
		}

		/// <summary>
		/// 初始化一个 <see cref="DesignAnalParser"/> 实例
		/// </summary>
		/// <param name="syntax">自定义语法</param>
		public DesignAnalParser(ExpressionSyntax syntax)
			: base(syntax)
		{
		}

        /// <summary>
        /// 设计态得到的依赖分析器
        /// </summary>
		private DesignDefinitionsProvider Cache
		{
			get
			{
				// The cast is done once and then reused. With the syntax-only constructor _cache
				// is null, so the first access throws here.
				if (this._definitionsCache == null)
				{
					this._definitionsCache = this._cache as DesignDefinitionsProvider;
					if (this._definitionsCache == null)
					{
						throw new ArgumentException("构造函数cache参数有误，类型不正确");
					}
				}
				return this._definitionsCache;
			}
		}

		/// <summary>
		/// 兼容6.1.0的解析器对象，此解析器实例会被注册到当前解析器的子解析器列表中
		/// </summary>
		protected override LocalParser NbCompatibleParser
		{
			get { return this.Cache.CompatibleParser; }
		}

		/// <summary>
		/// 微观分析解析时使用的DataFinder。
		/// </summary>
		protected override DynamicDataFinder AnalParserDataFinder
		{
			get
			{
				if (this._analParserDataFinder == null)
				{
                    // The analysis finder is bound to the analysis task, whereas DataFinder below
                    // is bound to the base task.
                    this._analParserDataFinder = new AnalParserDesignDataFinder(this._analTaskId, this.Cache);
				}
				return this._analParserDataFinder;
			}
		}

		/// <summary>
		/// 设计态需要的DataFinder予以实例化
		/// </summary>
		protected override DynamicDataFinder DataFinder
		{
			get
			{
				if (this._dataFinder == null)
				{
					this._dataFinder = new DesignParserDataFinder(this._baseTaskId, this.Cache);
				}
				return this._dataFinder;
			}
		}

		/// <summary>
		/// 拼表缓存提供者
		/// </summary>
		protected override IFormCacheGetter FormCacheGetter
		{
			get
			{
				if (this._formCacheGetter == null)
				{
					this._formCacheGetter = new DesignTimeFormCacheGetter(this.Cache);
				}
				return this._formCacheGetter;
			}
		}

		/// <summary>
		/// 由节点中提取数据链接
		/// </summary>
		/// <param name="node">指定的节点</param>
		/// <returns>返回节点的数据链接，如果不存在返回null</returns>
		protected override DataLinkDefine ExtractDataLink(Node node)
		{
			return this.Cache.ExtractDataLink(node);
		}

		/// <summary>
		/// 动态数据容器，用于保存解析中包含的动态数据
		/// </summary>
		protected override QueryAllocator QueryAllocator
		{
			get { return this.Cache.QueryAllocator; }
		}

		protected override TableDefine GetTableByTableName(string tableName)
		{
			return this.Cache.DataDefinitionProvider.GetTableInfo(tableName).TableDefine;
		}

		protected override FieldDefine FindField(int fieldId)
		{
			return this.Cache.DataDefinitionProvider.FindField(fieldId);
		}

		protected override TaskDefine GetTask(int taskId)
		{
			// A missing task raises an error rather than returning null, so callers never receive
			// a null task.
			var taskDefine = this.Cache.ViewDefinitionProvider.QueryTaskDefine(taskId);
			if (taskDefine == null)
			{
				throw new ArgumentException(string.Format("任务【{0}】不存在", taskId), "taskId");
			}
			return taskDefine;
		}

		protected override TableDefine GetTableDefine(int tableId)
		{
			return this.Cache.DataDefinitionProvider.GetTable(tableId);
		}

		protected override bool DataLinkIsInTask(DataLinkDefine dataLink, int taskId)
		{
			// A null link or a task id of 0 is never treated as belonging to a task.
			if (dataLink != null && taskId != 0)
			{
				var dtrDefine = this.Cache.ViewDefinitionProvider.QueryDataRegionDefine(dataLink.DataRegionID);
				if (dtrDefine != null)
				{
					var form = this.Cache.ViewDefinitionProvider.FindForm(dtrDefine.FormID);
					if (form != null)
					{
						// A form that names its own task is decided by that id alone; its form
						// groups are consulted only when TaskId is 0. Example: a form with TaskId
						// 0 in groups for tasks 3 and 8, checked against task 8, returns true.
						if (form.TaskId != 0)
						{
							return form.TaskId == taskId;
						}

						var formGroups = this.Cache.ViewDefinitionProvider.GetFormGroupsByFormId(form.ID);
						if (formGroups != null)
						{
							foreach (var formGroup in formGroups)
							{
								if (formGroup.TaskId == taskId)
								{
									return true;
								}
							}
						}
					}
				}

			}
			// Also reached when the data region, the form or a matching group is not found.
			return false;
		}

		protected override EntityViewDefine QueryEntityView(int entityViewId)
		{
			// Entity views are read through a new definitions manager's runtime controller, not
			// through the design-time cache.
			return DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(entityViewId);
		}
	}
}
