/*
 * Implements the EXIST expression function, which tells whether a form holds any data for the
 * current dimension values. ExistData declares one form-code parameter and refuses the plain
 * callFunction and judgeResultType path and SQL conversion, so every EXIST call goes through the
 * node that createFunctionNode builds. ExistDataNode resolves the form cache once in InitNode. On
 * the first GetResult it builds one count query per data-link region under a double-checked lock.
 * It then runs the cached queries against the current dimension values and returns true as soon as
 * one count is positive. InitNode must run before GetResult, because BuildSql reads the form cache
 * that InitNode sets.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.DbCommon;
using CaltaFen.ROL.DataAccess.Definitions;
using CaltaFen.ROL.DataAccess.Functions;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Misc;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>
    /// Function definition for EXIST: it only carries the signature and acts as the node factory,
    /// and all evaluation happens in ExistDataNode.
    /// </summary>
    internal class ExistData : Function, FunctionNodeCreator
    {
        /// <summary>
        /// Passed on to every node this function creates, where InitNode uses it to resolve the
        /// form code into a form cache.
        /// </summary>
        private readonly IFormCacheGetter _formCacheGetter;

        internal ExistData(IFormCacheGetter formCacheGetter)
            : base("EXIST", "表单是否有数", "其它函数")
        {
            _formCacheGetter = formCacheGetter;
            Description = "判断给定的表单是否有数";
            // Declares the single FormCode parameter, which InitNode reads as parameters[0].
            appendParameter("FormCode", "表单标识", 2, false, true, null);
        }

        #region Function 的 ( 方法 )

        /// <summary>
        /// 这里抛出异常是因为该函数不支持使用原始的数据格式。
        /// <para/>
        /// 要扩展支持原始数据格式，需要相应的修改Impl层中数据处理类中的FuncHandler类。
        /// <para/>
        /// The exception is thrown out here because the function doesn't support original data format currently.
        /// <para/>
        /// If you want to add the these support, you need modify the <code>FuncHanlder</code> class in Impl data handler classes.
        /// </summary>
        /// <param name="parameters">函数参数列表<para/>Function parameters list</param>
        /// <returns>结果数据类型<para/>Result Data Type</returns>
        public override int judgeResultType(NodeList parameters)
        {
            throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        /// <summary>
        ///  这里抛出异常是因为该函数不支持使用原始的数据格式。
        ///  <para/>
        ///  要扩展支持原始数据格式，需要相应的修改Impl层中数据处理类中的FuncHandler类。
        ///  <para/>
        ///  The exception is thrown out here because the function doesn't support original data format currently.
        ///  <para/>
        ///  If you want to add the these support, you need modify the <code>FuncHanlder</code> class in Impl data handler classes.
        /// </summary>
        /// <param name="context">表达式执行环境<para/> Execute context of the expression</param>
        /// <param name="parameters">函数参数列表<para/>Function parameters list</param>
        /// <returns>函数计算结果<para/>The result of function's calculation</returns>
        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        /// <summary>
        /// 支持转换成SQL的数据库类型。
        /// <para/>
        /// Database type is supported to convert to SQL.
        /// </summary>
        /// <param name="databaseType">DB类型<para/>DB type</param>
        /// <param name="parameters">函数参数列表<para/>Function parameters list</param>
        /// <returns>如果可以转换成SQL, 则返回<code>true</code>, 否则返回<code>false</code>
        /// <para/>
        /// If the parameters can be converted to SQL, then return <code>true</code>, or <code>false</code>
        /// </returns>
        public override bool canConvertToSQL(int databaseType, NodeList parameters)
        {
            // EXIST is reported as not convertible for any database type or parameter list,
            // whatever the arguments.
            return false;
        }

        #endregion

        /// <summary>
        /// Each parsed EXIST call gets its own node and therefore its own lazily built SQL cache;
        /// the parameters are assigned through the Parameters property after construction.
        /// </summary>
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            return new ExistDataNode(_formCacheGetter, token, function)
            {
                Parameters = parameters,
            };
        }
    }

    internal class ExistDataNode : FunctionNode
    {
        private readonly IFormCacheGetter _formCacheGetter;
        /// <summary>
        /// Maps each generated SQL string to its argument descriptors, keyed by dimension name, and
        /// stays null until the first GetResult builds it; volatile so the unlocked null check in
        /// GetResult sees the dictionary only once another thread has fully published it.
        /// </summary>
        private volatile Dictionary<string, Dictionary<string, Impl.Data.ArgumentItem>> _existQuerySqlForTables;
        /// <summary>
        /// Guards the one-time build in GetResult so concurrent first evaluations do not each run
        /// BuildSql.
        /// </summary>
        private readonly object _existQuerySqlForTablesLock = new object();

        /// <summary>
        /// Filled by InitNode through the out parameter of GetFormCache; BuildSql depends on it, so
        /// GetResult before InitNode has nothing to read.
        /// </summary>
        private FormCacheBase _formCache;

        internal ExistDataNode(IFormCacheGetter formCacheGetter, Token token, Function function)
            : base(token, function)
        {
            _formCacheGetter = formCacheGetter;
        }

        #region Node的成员 ( 覆盖方法 )

        /// <summary>
        /// Always dynamic, because the result depends on the database and the current dimension
        /// values rather than only on the constant argument.
        /// </summary>
        public override bool ContainsDynamicData
        {
            get { return true; }
        }

        /// <summary>
        /// The only child is the form-code parameter.
        /// </summary>
        public override int ChildCount
        {
            get { return 1; }
        }

        public override Node GetChild(int index)
        {
            return parameters[index];
        }

        /// <summary>
        /// Resolves the form once at parse time, which is why the argument must be a constant; a
        /// dynamic argument is rejected before any lookup.
        /// </summary>
        public override void InitNode(GlobalParser globalParser)
        {
            Node n = parameters[0];
            if (n.ContainsDynamicData)
            {
                throw new ExpressionException("EXIST函数参数必须是常量");
            }

            // 取得表单标识
            string queryFormCode = n.GetResult(null).AsString;

            // A null or empty form code falls back to the parser's default group name.
            if (String.IsNullOrEmpty(queryFormCode))
            {
                queryFormCode = globalParser.DefaultGroupName;
            }

            // A non-null return is treated as an error message, and the resolved cache comes back
            // through the out parameter.
            string errMsg = _formCacheGetter.GetFormCache(globalParser.DefaultTaskId, queryFormCode, out _formCache);

            // Any lookup error becomes an ExpressionException at parse time, so a bad form code
            // never reaches evaluation.
            if (errMsg != null)
            {
                throw new ExpressionException("EXIST函数参数无效：" + errMsg);
            }
        }

        /// <summary>
        /// Builds one existence query per region of the form's data links into a local dictionary.
        /// The field is replaced only after every region succeeds, so an exception leaves it null
        /// and the next GetResult tries again. Any failure is rewrapped as an ExpressionException
        /// carrying the original message.
        /// </summary>
        private void BuildSql(ExprExecContext context)
        {
            try
            {
                var existQuerySqlForTables = new Dictionary<string, Dictionary<string, Impl.Data.ArgumentItem>>();
                var rolGlobalContext = (ROLExecContext)context.GlobalContext;
                Dictionary<int, List<DataLinkDefine>> dataLinksByRegion = _formCache.GetDataLinksByRegion();

                NameValueSet tmpMasterKeys = new NameValueSet(rolGlobalContext.MasterKeys);
                ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolGlobalContext.Context);
                DimensionSet masterDimensions = simpleAccess.GetMasterDimensions(rolGlobalContext.TaskId);

                // 对于用户未设定的维度值的，赋一个虚拟的非空值，防止生成Sql时将查询条件中的相应字段偶发性地“吃掉”。
                // 对于不使用的Sql查询没有影响，而且这样不用每次用到表单时都重新生成一遍Sql
                int num = masterDimensions.Count;
                // Only the key set used to generate the SQL gets placeholders; the real values are
                // bound later by CreateParameters from the current dimension values.
                for (int i = 0; i < num; i++)
                {
                    string dim = masterDimensions[i];
                    if (tmpMasterKeys[dim] == null)
                    {
                        tmpMasterKeys[dim] = "虚拟非空值";
                    }
                }

                foreach (List<DataLinkDefine> dataLinksInRegion in dataLinksByRegion.Values)
                {
                    DefinitionsCache definitionsCache = Data.ROLDataUtils.GetDefinitionsCache(rolGlobalContext.Context);

                    // 区域必须单独查询，防止其他区域中的数据关联进来，可能会造成奇怪的错误。

                    // 一次过滤一个区域，如果找到匹配则整张表单存在数据
                    var query = new DataQueryImpl(definitionsCache);
                    foreach (DataLinkDefine dataLink in dataLinksInRegion)
                    {
                        query.AddColumn(dataLink);
                    }
                    // The query uses the key set with placeholders filled in, plus the context's
                    // data area and task, so the generated SQL has a condition for every master
                    // dimension.
                    query.MasterKeys = tmpMasterKeys;
                    query.DataAreaCode = rolGlobalContext.DataAreaCode;
                    query.DefaultTaskId = rolGlobalContext.TaskId;
                    Impl.Data.DataQueryBuilder queryBuilder = query.BuildQuery(rolGlobalContext.Context);
                    var dataTableWrapper = new Impl.Data.DataTableWrapper(context.GlobalContext);
                    dataTableWrapper.DataAreaCode = rolGlobalContext.DataAreaCode;
                    dataTableWrapper.DesignTimeData = rolGlobalContext.DesignTimeData;
                    QueryFields queryFields = queryBuilder.QueryFields;
                    // 检查维度的一致性（不一致抛错）
                    queryFields.CheckConsistency(masterDimensions);
                    // The query region uses the execution-region dimensions derived from the
                    // master dimensions and is filled with the query fields before details are
                    // collected into it.
                    var queryRegion = new QueryRegion(queryFields.GetExecRegion(masterDimensions).Dimensions);
                    queryRegion.AddQueryFields(queryFields);
                    queryBuilder.CollectQueryDetails(definitionsCache.QueryAllocator, queryRegion);

                    var existDataBuilder = new Impl.Data.ExistDataBuilder(definitionsCache.DataDefinitions, rolGlobalContext.Context.Dao)
                    {
                        MasterDimensions = masterDimensions,
                        QueryTableFields = queryRegion,
                        ResultTable = dataTableWrapper
                    };
                    // ExistDataBuilder writes its SQL text and master argument map into the
                    // DataTableWrapper, which is why both are read back from the wrapper's fields
                    // below.
                    existDataBuilder.BuildSql();

                    string sql = dataTableWrapper._sqlString;
                    // Regions that yield no SQL are dropped; a form where no region yields SQL
                    // ends with an empty dictionary, and EXIST then always returns false.
                    if (!string.IsNullOrEmpty(sql))
                    {
                        // 将动态查询Sql保存起来，以便后面使用，避免每次取表单时都建立一遍
                        existQuerySqlForTables[sql] = dataTableWrapper._masterArguments;
                    }
                }
                // Published only after all regions are processed; this volatile write is what the
                // unlocked check in GetResult observes.
                _existQuerySqlForTables = existQuerySqlForTables;
            }
            catch (Exception ex)
            {
                throw new ExpressionException("EXIST函数构造Sql语句错误：" + ex.Message);
            }
        }

        /// <summary>
        /// Runs one cached SQL with parameters built from the current dimension values; a scalar of
        /// 3 gives true and 0 gives false.
        /// </summary>
        private bool JudgeExistData(IDao dao, KeyValuePair<string, Dictionary<string, Impl.Data.ArgumentItem>> sqlArgs, INameValueProvider masterDimensionValues)
        {
            IDaParameter[] daParameters = CreateParameters(dao, sqlArgs.Value, masterDimensionValues);
            return Convert.ToInt32(dao.ExecuteScalar(sqlArgs.Key, daParameters)) > 0;
        }

        /// <summary>
        /// The array is sized by the argument count, and each parameter goes into the slot given by
        /// its Index, so positions follow the builder's numbering rather than the dictionary's
        /// order.
        /// </summary>
        private IDaParameter[] CreateParameters(IDao dao, Dictionary<string, Impl.Data.ArgumentItem> argumentItems, INameValueProvider masterDimensionValues)
        {
            var daParameters = new IDaParameter[argumentItems.Count];

            foreach (KeyValuePair<string, Impl.Data.ArgumentItem> pair in argumentItems)
            {
                Impl.Data.ArgumentItem argumentItem = pair.Value;

                // 创建参数
                if (argumentItem.PeriodSign == null)
                {
                    // 不是时期参数的情况下，直接取参数的值
                    object value = masterDimensionValues[pair.Key];
                    // A missing dimension value fails the whole evaluation and names the dimension
                    // in the message.
                    if (value == null)
                    {
                        throw new ExpressionException("EXIST函数执行错误，维度“" + pair.Key + "”值缺乏");
                    }
                    daParameters[argumentItem.Index] = dao.CreateParameter(argumentItem.Name, ROLConvert.ToDbType(argumentItem.DataType), value);
                }
                else
                {
                    // 时期参数的情况，取出时期参数的值之后需要查看是不是要动态计算时期
                    var dataPeriod = (string)masterDimensionValues["时期"];
                    // Period arguments always read the fixed period dimension, whatever their key,
                    // and fail when it is absent; the message still names the argument key.
                    if (dataPeriod == null)
                    {
                        throw new ExpressionException("EXIST函数执行错误，维度“" + pair.Key + "”值缺乏");
                    }

                    // The period string is passed through the argument's PeriodSign.modify, and
                    // only the returned string is bound.
                    dataPeriod = argumentItem.PeriodSign.modify(dataPeriod);
                    daParameters[argumentItem.Index] = dao.CreateParameter(argumentItem.Name, ROLConvert.ToDbType(argumentItem.DataType), dataPeriod);
                }
            }

            return daParameters;
        }

        //     判断表达式的结果类型
        //  
        //  <returns>
        //     表达式可能产生的数据类型。
        //  </returns>
        public override int GetResultType()
        {
            return DataType.BOOLEAN;
        }

        //     立即计算表达式，返回计算结果
        //  
        //  <returns>
        //     表达式的计算结果。参见 <see cref="T:com.miletra.expression.data.AbstractData"/> 的派生类。
        //  </returns>
        //  <param name="expExecContext">表达式执行时的上下文对象。</param>
        public override AbstractData GetResult(ExprExecContext expExecContext)
        {
            // Double-checked: the outer test avoids locking once the cache is built, and the inner
            // test keeps two threads that both saw null from building it twice.
            if (_existQuerySqlForTables == null)
            {
                lock (_existQuerySqlForTablesLock)
                {
                    if (_existQuerySqlForTables == null)
                    {
                        BuildSql(expExecContext);
                    }
                }
            }

            var context = (ROLExecContext)expExecContext.GlobalContext;
            // Cached queries are tried in dictionary order, and the first one with a positive
            // count ends the loop; no match, or no cached queries at all, yields false.
            foreach (var sqlArgs in _existQuerySqlForTables)
            {
                if (JudgeExistData(context.Context.Dao, sqlArgs, expExecContext.CurrentDimValues))
                {
                    return BoolData.TRUE;
                }
            }

            return BoolData.FALSE;
        }

        #endregion
    }
}
