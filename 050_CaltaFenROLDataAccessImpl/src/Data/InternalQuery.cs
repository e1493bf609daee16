/*
 * Builds and runs a one-off query over a list of expression nodes, returning the rows as a table
 * or as a single value. Callers add fields with AddQueryField and then call BuildQuery, which
 * creates the result table, appends the optional row filter as the last node, sets up the table's
 * fields and wires them together. RunQuery or ExecuteScalar then executes the query once against
 * given master keys. The version dates and Versions are copied onto the table when it is built, so
 * they must be set before BuildQuery.
 */
using System;
using System.Data;
using System.Linq;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.sections;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Predefine;
using CaltaFen.ROL.DataAccess.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using com.miletra.expression.tracery;


namespace CaltaFen.ROL.DataAccess.Impl.Data
{
	/// <summary>
	/// 内部查询（取一个字段的内部数据集接口的实现，以后其他取内部数据集的用例可以共享）
	/// </summary>
	internal class InternalQuery : QueryBuilderBase
	{
		#region 构造方法
		/// <summary>
		/// 内部查询
		/// </summary>
		/// <param name="cache">定义缓存对象</param>
		public InternalQuery(DefinitionsCache cache)
			: base(cache)
		{
			// Starts with the date that selects all data versions, and callers can change it
			// before BuildQuery.
			QueryVersionDate = TableDefine.DateVersionForAll;
		}

		#endregion

		#region 公共方法

		/// <summary>
		/// 用于过滤的数据版本查询时间节点
		/// </summary>
		public DateTime QueryVersionDate { get; set; }

        /// <summary>
        /// 用于过滤的数据版本查询开始时间
        /// </summary>
        public DateTime QueryVersionStartDate { get; set; }

        /// <summary>
        /// 查询字段数量
        /// </summary>
        public int QueryFieldCount
        {
            get { return _queryNodes.Count; }
        }

        /// <summary>
        /// 添加一个查询字段，返回查询字段的编号
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public int AddQueryField(Node node)
        {
            // The returned number is the node's position, which is also its column index in the
            // result table, so the first field gets 0.
            int retVal = _queryNodes.Count;
            _queryNodes.Add(node);
            return retVal;
        }

        /// <summary>
        /// 构造查询
        /// </summary>
        /// <param name="masterKeys">主键值</param>
        /// <param name="queryFilter">查询过滤节点（不管是否ignoreExprs，queryFilter都生效）</param>
        /// <param name="context">执行上下文</param>
        /// <param name="resultReadOnly">查询结果是否仅供读取（修改方式查询时需要置为false）</param>
        /// <param name="ignoreExprs">在构造数据集时是否忽略构造函数（provider）中指定的过滤条件和限制行数等</param>
        /// <returns></returns>
        public DataRegion BuildQuery(IContext context, INameValueProvider masterKeys, Node queryFilter, bool resultReadOnly, bool ignoreExprs)
        {
            // The table is sized with the field count before the filter node is appended, so the
            // filter gets no column.
            if (resultReadOnly)
                _table = new ReadonlyTableImpl(context, masterKeys, _queryNodes.Count);
            else
                _table = new DataTableImpl(context, masterKeys, _queryNodes.Count);
            _table.QueryVersionDate = QueryVersionDate;
            _table.QueryVersionStartDate = this.QueryVersionStartDate;
            _table.Versions = this.Versions;
            if (queryFilter != null)
            {
                _rowFilterNode = queryFilter;
                _queryNodes.Add(queryFilter);
            }
            // The order-by position starts after the fields and the optional filter node.
            _orderByIndex = _queryNodes.Count;

            // Field allocation, field setup and relation building run in this order. Consistency
            // is then checked against the table's master dimensions before the parsing data is
            // released.
            base.AllocAllQueryFields(Cache.QueryAllocator);

            SetupFields();
            BuildFieldsRelation(context, ignoreExprs);

            QueryFields.CheckConsistency(_table.MasterDimensions);
            releaseParsingInfo();
            return QueryFields.GetExecRegion(null);
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="context">执行上下文</param>
        /// <param name="masterKeys">主键值</param>
        /// <returns>查询结果表</returns>
        public ReadonlyTableImpl RunQuery(IContext context, INameValueProvider masterKeys)
        {
            // The network is run once for the given master keys, then reset and disposed, so every
            // call builds a new runner.
            ExprExecNetwork net = this.SetupRunner(context, 0, 0);
            net.checkRunTask(masterKeys);

            net.ResetAll();
            net.Dispose();

            //释放查询结果对象
            ResultTable.TableWrapper._keepTableAsQueryResult = false;
            return ResultTable;
        }

        /// <summary>
        /// 根据指定的查询和过滤表达式执行查询，并直接取第一个字段的第一个值
        /// </summary>
        /// <param name="context"></param>
        /// <param name="masterKeys"></param>
        /// <returns></returns>
        public AbstractData ExecuteScalar(IContext context, NameValueSet masterKeys)
        {
            using (ReadonlyTableImpl table = RunQuery(context, masterKeys))
            {
                // An empty result returns a null value typed by the first field's result type, so
                // at least one field must exist. Otherwise the first row's first value is
                // returned, and the table is disposed when the using block ends.
                if (table.Count == 0)
                    return AbstractData.getNullValue(this._queryNodes[0].GetResultType());
                else
                    return table[0].GetValue(0);
            }
        }

        #endregion
        #region 私有方法
        /// <summary>
        /// 构建数据集中字段
        /// </summary>
        protected void SetupFields()
        {
            // The row filter node, when present, is the last node and is no column of the table.
            int count = _queryNodes.Count - (_rowFilterNode == null ? 0 : 1);
            for (int i = 0; i < count; i++)
            {
                Node node = _queryNodes[i];
                // A node with a field definition in the cache takes that definition, and any other
                // node gets only a field type converted from its result type.
                FieldDefine fd = Cache.ExtractFieldDefine(node);
                if (fd != null)
                {
                    _table._fieldsInfo.SetupField(i, fd);
                }
                else
                {
                    _table._fieldsInfo.SetupField(i, ROLConvert.ToFieldType(node.GetResultType()));
                }
            }
        }

        #endregion 私有方法
    }
}
