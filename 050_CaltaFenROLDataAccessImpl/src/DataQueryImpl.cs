/*
 * Runs a data query against a compiled definitions cache in one of three modes: a read-only
 * reader, an editable query table, or an update-opened table wrapped in an updator. Each mode
 * prepares once, guarded by flags, by building a DataQueryBuilder from this query's settings. It
 * then sets the work period from the "时期" master key, runs the execution network with the paging
 * values, applies the optional amount conversion to read results and clears the flags so the next
 * run rebuilds. Separate helpers build a fresh builder to collect formulas tied to the query's
 * writable fields under the first readable default scheme. QueryExpressionFinder narrows formula
 * expressions to those that fit the query's fields.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Formula;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using CaltaFen.ROL.DataAccess.Impl.Var;
using com.miletra.expression.query;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.Library;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// Description: 用于执行特定实体的数据查询。
    /// Created Date: 2012-8-28
    /// </summary>
    public class DataQueryImpl : CommonQueryImpl, IDataQuery
    {
        #region "字段"

        //变量 RowsPerPage 的局部副本
        private int _rowsPerPage;
        //变量 PageIndex 的局部副本
        private int _pageIndex;
        /// <summary>
        /// Backing delegate for BeforeExcuteEvent, changed only inside the synchronized add and
        /// remove accessors.
        /// </summary>
        private BeforeExcuteHandler _beforeExcuteEvent;
        
        /// <summary>
        /// Set by Prepare and cleared by ResetPrepareFlag after each execution; while it is true,
        /// Prepare returns at once and the builder from the first call is reused.
        /// </summary>
        private bool _isPrepared;
        /// <summary>
        /// Records the mode given to Prepare, so ExecuteReader and ExecuteQuery can reject a
        /// preparation made for the other method.
        /// </summary>
        private bool _isReadOnly;
        
        /// <summary>
        /// Builder from the last Prepare or PrepareForUpdate; the execute methods read their result
        /// table from it and GetVariablesForSetted walks its nodes. ResetPrepareFlag does not clear
        /// it, so it outlives the flags.
        /// </summary>
        private DataQueryBuilder _builder;

        /// <summary>
        /// Set by PrepareForUpdate; until it is reset, ExecuteReader and ExecuteQuery throw.
        /// </summary>
        private bool _isPreparedForUpdate;

        /// <summary>
        /// Holds at most one conversion, set by AddAmountConversionInfo; it is applied by
        /// ExecuteReader and ExecuteQuery but never by OpenForUpdate.
        /// </summary>
        private AmountConversionInfo _amountConversionInfo;
        #endregion

        #region "构造函数"
        /// <summary>
        /// Description: 初始化一个DataQuery的实例，实例在一个RWContext的上下文生命周期内必须唯一。
        /// Created Date: 2011-1-18
        /// </summary>
        /// <param name="definitionsCache"></param>
        public DataQueryImpl(DefinitionsCache definitionsCache)
            : base(definitionsCache)
        {
        }


        #endregion
        #region "公开方法"

        /// <summary>
        /// Description: 设置按行分页信息，在没有设置分页信息、调用ExcuteReader时将获取所有行
        /// </summary>
        /// <param name="rowsPerPage">每页行数</param>
        /// <param name="pageIndex">页数，从0开始</param>
        public void SetPagingInfo(int rowsPerPage, int pageIndex)
        {
            // The values are only stored here and take effect at the next SetupRunner call; both
            // start at 0 as int defaults and persist across executions until set again.
            _rowsPerPage = rowsPerPage;
            _pageIndex = pageIndex;
        }

        /// <summary>
        /// Description:当一个Query执行前、将要执行数据事件
        /// </summary>
        public event BeforeExcuteHandler BeforeExcuteEvent
        {
            // Synchronized makes the accessor take a lock, so concurrent subscribers cannot lose
            // each other's changes to the combined delegate.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _beforeExcuteEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _beforeExcuteEvent -= value;
            }
        }

        /// <summary>
        /// Description:在用户没有调用Prepare方法时，ExcuteReader、ExcuteQuery会默认prepare一次。
        ///             Prepare与ExcuteReader不同的是，prepare不会读取数据，所以在网页开发时，
        ///             prepare/excuteReader之间最好不要有代码干涉以提高访问速度，而execute/prepare
        ///             之间可以放任何代码。
        /// </summary>
        public void Prepare(IContext context, bool isExcuteReadOnly)
        {
            // A repeated Prepare is ignored even with a different isExcuteReadOnly; the earlier
            // mode stays until an execute resets the flags.
            if (_isPrepared)
            {
                return;
            }

            _isReadOnly = isExcuteReadOnly;

            DefinitionsCache definitionCache = (DefinitionsCache)context.GetRolContext().
                Instance.CompiledCache;
            // The query was created with one definitions cache; if the context now holds a
            // different cache object, building would mix definitions, so the call throws instead.
            if (!object.ReferenceEquals(definitionCache, DefinitionsCache))
            {
                throw new IncorrectQueryException("查询实例已经发生变化");
            }

            // CheckAndComplete from CommonQueryImpl runs before the builder reads this query's
            // settings.
            CheckAndComplete();
            _builder = new DataQueryBuilder(definitionCache);
            // Versions must be copied before BuildQuery so the build sees them.
            _builder.Versions = Versions;
            _builder.BuildQuery(context, this, _isReadOnly);
            // The flag is set only after BuildQuery succeeds, so a build that throws is retried on
            // the next Prepare.
            _isPrepared = true;
        }

        public void PrepareForUpdate(IContext context, bool deleteAllExistingData)
        {
            if (_isPreparedForUpdate)
            {
                return;
            }

            DefinitionsCache definitionCache = (DefinitionsCache)context.GetRolContext().
                Instance.CompiledCache;
            if (!object.ReferenceEquals(definitionCache, DefinitionsCache))
            {
                throw new IncorrectQueryException("查询实例已经发生变化");
            }

            CheckAndComplete();
            _builder = new DataQueryBuilder(definitionCache);
            _builder.Versions = Versions;
            // deleteAllExistingData true selects UpdateAll and false selects UpdateData;
            // OpenForUpdate later passes the same flag to DataUpdatorImpl.
            _builder._queryOpenMode = deleteAllExistingData ? QueryOpenMode.UpdateAll : QueryOpenMode.UpdateData;
            // Always built with readOnly false because an update needs a writable table.
            _builder.BuildQuery(context, this, false);
            _isPreparedForUpdate = true;
        }

        /// <summary>
        /// Callback for ForAllChild: records the VarCode of each CustomVariableNode in the shared
        /// set and ignores every other node kind.
        /// </summary>
        private void ProcessNodes(Node node, HashSet<string> varCodes)
        {
            if (node is CustomVariableNode)
            {
                string varCode = ((CustomVariableNode)node).VarCode;
                if (!varCodes.Contains(varCode))
                {
                    varCodes.Add(varCode);
                }
            }
        }

        /// <summary>
        /// Returns the custom variable codes used by the prepared builder that the task defines
        /// with init type SelectAtRun. For example, if the query uses A and B and the task defines
        /// A as SelectAtRun and B otherwise, the result is {A}. _builder must already exist from an
        /// earlier prepare.
        /// </summary>
        public HashSet<string> GetVariablesForSetted(int taskId)
        {
            HashSet<string> varCodes = new HashSet<string>();
            this._builder.ForAllChild<HashSet<string>>(new ExpressionNodeProcessor<HashSet<string>>(ProcessNodes), varCodes);
            // Returning early skips the variable manager lookup when the query uses no custom
            // variables.
            if (varCodes.Count == 0)
            {
                return varCodes;
            }
            var vars = FormulaVarManagerFactory.NewInstance().GetRuntimeController().GetVarByTask(taskId);
            if (vars == null || vars.Count == 0)
            {
                // A task with no variables yields a new empty set, not the collected codes.
                return new HashSet<string>();
            }
            HashSet<string> codes = new HashSet<string>();
            foreach (var var in vars)
            {
                if (varCodes.Contains(var.VarCode)
                    && VarInitType.SelectAtRun == var.InitType)
                {
                    codes.Add(var.VarCode);
                }
            }
            return codes;
        }

        public IReadonlyTable ExecuteReader(IContext context)
        {
            // Rejects a pending Prepare(context, false); when nothing is prepared, the Prepare
            // call below does the work.
            if (_isPrepared && !_isReadOnly)
            {
                throw new InvalidOperationException("请使用正确的方法调用。当Prepare并且isExcuteReadOnly为true时，才能调用ExcuteReader方法。");
            }
            if (_isPreparedForUpdate)
            {
                throw new InvalidOperationException("请使用正确的方法调用，只有使用Prepare方法时，才能使用ExcuteReader方法。");
            }

            // Does nothing if a read-only preparation is already pending.
            Prepare(context, true);
            // MasterKeys must hold a string under "时期"; any other type makes the cast throw.
            this._builder.CurrentWorkPeriod = (string)this.MasterKeys["时期"];
            // The stored paging values go to the runner here; both start at 0 unless SetPagingInfo
            // was called.
            ExprExecNetwork runner = _builder.SetupRunner(context, _rowsPerPage, _pageIndex);
            runner.checkRunTask(MasterKeys);
            ReadonlyTableImpl resultTable = _builder.ResultTable;
            // The result table is taken before the runner is reset and disposed and stays
            // referenced by the builder.
            runner.ResetAll();
            runner.Dispose();
            // All three execute paths clear this flag on the table they hand out, after the runner
            // is disposed.
            resultTable.TableWrapper._keepTableAsQueryResult = false;
            //解析金额转换参数并转换金额
            AmountConversionInfo amountConversionInfo = _amountConversionInfo;
            if (amountConversionInfo != null)
            {
                // The conversion runs on the finished table, after the runner is gone.
                resultTable.DoAmountConversion(amountConversionInfo);
            }
            // Clearing the flags makes the next execute build a new builder; paging and conversion
            // info stay set.
            ResetPrepareFlag();
            return resultTable;
        }

        /// <summary>
        /// Clears all three flags together, so any prepare mode is forgotten after each execution.
        /// </summary>
        private void ResetPrepareFlag()
        {
            _isPreparedForUpdate = false;
            _isPrepared = false;
            _isReadOnly = false;
        }

        public IDataTable ExecuteQuery(IContext context)
        {
            // The mirror of ExecuteReader: it rejects a pending Prepare(context, true).
            if (_isPrepared && _isReadOnly)
            {
                throw new InvalidOperationException("请使用正确的方法调用。当Prepare并且isExcuteReadOnly为false时，才能调用ExecuteQuery方法。");
            }
            if (_isPreparedForUpdate)
            {
                throw new InvalidOperationException("请使用正确的方法调用，只有使用Prepare方法时，才能使用ExcuteQuery方法。");
            }
            Prepare(context, false);

            this._builder.CurrentWorkPeriod = (string)this.MasterKeys["时期"];
            ExprExecNetwork runner = _builder.SetupRunner(context, _rowsPerPage, _pageIndex);
            runner.checkRunTask(MasterKeys);
            // The cast relies on a non-read-only build producing a DataTableImpl.
            DataTableImpl resultTable = (DataTableImpl)_builder.ResultTable;
            runner.ResetAll();
            runner.Dispose();
            resultTable.TableWrapper._keepTableAsQueryResult = false;
            //解析金额转换参数并转换金额
            AmountConversionInfo amountConversionInfo = _amountConversionInfo;
            if (amountConversionInfo != null)
            {
                resultTable.DoAmountConversion(amountConversionInfo);
            }
            ResetPrepareFlag();
            return resultTable;
        }

        public IDataUpdator OpenForUpdate(IContext context)
        {
            return OpenForUpdate(context, false);
        }
        public IDataUpdator OpenForUpdate(IContext context, bool deleteAllExistingData)
        {
            // Only a pending Prepare is rejected; a pending PrepareForUpdate is reused.
            if (_isPrepared)
            {
                throw new InvalidOperationException("请使用正确的方法调用，只有使用PrepareForUpdate方法时，才能使用OpenForUpdate方法。");
            }
            // If already prepared for update, the earlier mode stays, while the updator below
            // receives the current deleteAllExistingData argument.
            PrepareForUpdate(context, deleteAllExistingData);

            this._builder.CurrentWorkPeriod = (string)this.MasterKeys["时期"];
            ExprExecNetwork runner = _builder.SetupRunner(context, _rowsPerPage, _pageIndex);
            runner.checkRunTask(MasterKeys);
            DataTableImpl resultTable = (DataTableImpl)_builder.ResultTable;
            runner.ResetAll();
            runner.Dispose();
            resultTable.TableWrapper._keepTableAsQueryResult = false;
            // The updator wraps the table without any amount conversion.
            DataUpdatorImpl updator = new DataUpdatorImpl(resultTable, deleteAllExistingData);
            ResetPrepareFlag();
            return updator;
        }

        #endregion

        #region 子类/内部方法：BuildQuery

        /// <summary>
        /// Builds a separate, non-read-only builder on every call without touching _builder or the
        /// prepare flags, and sets its work period; the formula helpers below depend on it.
        /// </summary>
        internal DataQueryBuilder BuildQuery(IContext context)
        {
            DefinitionsCache definitionCache = (DefinitionsCache)context.GetRolContext().
                Instance.CompiledCache;
            if (!object.ReferenceEquals(definitionCache, DefinitionsCache))
            {
                throw new IncorrectQueryException("查询实例已经发生变化");
            }

            CheckAndComplete();
            DataQueryBuilder builder = new DataQueryBuilder(definitionCache);
            builder.Versions = Versions;
            builder.BuildQuery(context, this, false);
            builder.CurrentWorkPeriod = (string)this.MasterKeys["时期"];
            return builder;
        }

        /// <summary>
        /// Picks the default scheme as the first scheme in list order that the context may read,
        /// that has ListInMenu false, and that has UseCalculate when isCalc is true or UseCheck
        /// otherwise. For example, schemes 5 (ListInMenu), 7 (UseCheck only) and 9 (UseCalculate)
        /// with isCalc true give 9. It returns null with the id 0 when no scheme fits.
        /// </summary>
        private DataQueryBuilder BuildQuery_Fml(IContext context, int taskId, out int defaultSchemeId, bool isCalc)
        {
            ICollection<FormulaSchemeDefine> schemes = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context)
                .GetAllFormulaSchemeDefines(taskId);
            defaultSchemeId = 0;
            foreach (FormulaSchemeDefine scheme in schemes)
            {
                if (DataAuthority.CanReadScheme(context, scheme.ID) && defaultSchemeId <= 0 && (!scheme.ListInMenu))
                {
                    // && binds tighter than ||, so this reads as (isCalc and UseCalculate) or (not
                    // isCalc and UseCheck).
                    if (isCalc && scheme.UseCalculate || (!isCalc && scheme.UseCheck))
                    {
                        defaultSchemeId = scheme.ID;
                        break;
                    }
                }
            }
            if (defaultSchemeId <= 0)
            {
                return null;
            }

            // The builder does not depend on the chosen scheme; only the scheme id is used
            // afterwards.
            DataQueryBuilder builder = BuildQuery(context);
            return builder;
        }

        /// <summary>
        /// For each writable column, gathers the formulas that write or read its field under the
        /// default check scheme. Negative ids are kept unconditionally, and non-negative ids are
        /// kept only when the formula has UseCheck. The HashSet removes duplicates, and the list
        /// order follows set enumeration.
        /// </summary>
        public List<int> GetRelatedCheckFormulaIds(IContext context, int taskId)
        {
            int defaultSchemeId;
            HashSet<int> relatedCheckFmlIds = new HashSet<int>();
            DataQueryBuilder builder = BuildQuery_Fml(context, taskId, out defaultSchemeId, false);
            if (builder == null)
            {
                return new List<int>(0);
            }
            FieldsInfoImpl fieldsInfo = builder.ResultTable._fieldsInfo;
            DefinitionsCache definitionCache = (DefinitionsCache)context.GetRolContext().
                    Instance.CompiledCache;
            FormulaCacheManager formulaCache = (FormulaCacheManager)context.GetRolContext().
                Instance.FormulaCache;
            IFormulaDefinitionsController runtime = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            for (int i = 0, count = fieldsInfo.FieldCount; i < count; i++)
            {
                // Read-only columns contribute no formulas.
                if (fieldsInfo.GetCanWrite(i, false))
                {
                    FieldDefine fieldDefine = fieldsInfo.GetFieldDefine(i);
                    // The context cache is the same object BuildQuery already checked against, so
                    // the UIDs match the query's definitions.
                    int field_UId = definitionCache.GetFieldUID(fieldDefine);
                    RelatedFormulas related = formulaCache.GetRelatedFormulas(context, taskId, defaultSchemeId, field_UId);
                    if (related != null)
                    {
                        foreach (int fmlId in related.WriteFormulaIds)
                        {
                            if (fmlId < 0) //是变量公式
                            {
                                relatedCheckFmlIds.Add(fmlId);
                                continue;
                            }
                            FormulaDefine fml = runtime.QueryFormulaDefine(fmlId);
                            if (fml != null && fml.UseCheck) //只需要显示检查公式
                            {
                                relatedCheckFmlIds.Add(fmlId);
                            }
                        }
                        foreach (int fmlId in related.ReadFormulaIds) //需要显示读公式
                        {
                            if (fmlId < 0)//是变量公式
                            {
                                relatedCheckFmlIds.Add(fmlId);
                                continue;
                            }
                            FormulaDefine fml = runtime.QueryFormulaDefine(fmlId);
                            if (fml != null && fml.UseCheck) //只需要显示检查公式
                            {
                                relatedCheckFmlIds.Add(fmlId);
                            }
                        }
                    }
                }
            }
            return new System.Collections.Generic.List<int>(relatedCheckFmlIds);
        }

        /// <summary>
        /// Returns the result-column positions whose field has an auto-executed write formula in
        /// the calculation scheme. For example, with columns 0 to 3, writable columns 1 and 3, and
        /// only 3 having HasAutoExecWrite, the result is [3].
        /// </summary>
        public List<int> GetAutoCalcFieldIndexes(IContext context, int taskId)
        {
            int defaultSchemeId;
            List<int> calcFieldIndexes = new List<int>();
            DataQueryBuilder builder = BuildQuery_Fml(context, taskId, out defaultSchemeId, true);
            if (builder == null)
            {
                return calcFieldIndexes;
            }
            FieldsInfoImpl fieldsInfo = builder.ResultTable._fieldsInfo;
            FormulaCacheManager formulaCache = (FormulaCacheManager)context.GetRolContext().
                Instance.FormulaCache;
            for (int i = 0, count = fieldsInfo.FieldCount; i < count; i++)
            {
                if (fieldsInfo.GetCanWrite(i, false))
                {
                    // Unlike the sibling methods, the UID comes from the builder child at the same
                    // index, which assumes child i matches column i.
                    QueryField field = DefinitionsCache.ExtractQueryField(builder.GetChild(i), false);
                    RelatedFormulas related = formulaCache.GetRelatedFormulas(context, taskId, defaultSchemeId, field.UID);
                    if (related != null && related.HasAutoExecWrite)
                    {
                        calcFieldIndexes.Add(i);
                    }
                }
            }
            return calcFieldIndexes;
        }

        //返回相关公式
        public List<int> GetRelatedCalcFormulaIds(IContext context, int taskId, bool recursive)
        {
            int defaultSchemeId;
            DataQueryBuilder builder = BuildQuery_Fml(context, taskId, out defaultSchemeId, true);
            if (builder == null)
            {
                return new List<int>(0);
            }
            FieldsInfoImpl fieldsInfo = builder.ResultTable._fieldsInfo;
            // Keyed by id, so a formula reached through several fields is stored once; overwriting
            // the same id changes nothing.
            Dictionary<int, FormulaDefine> relatedFmls = new Dictionary<int, FormulaDefine>();
            //获取所有相关公式及其相关公式
            DefinitionsCache definitionCache = (DefinitionsCache)context.GetRolContext().
                    Instance.CompiledCache;
            FormulaCacheManager formulaCache = (FormulaCacheManager)context.GetRolContext().
                Instance.FormulaCache;
            IFormulaDefinitionsController runtime = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            for (int i = 0, count = fieldsInfo.FieldCount; i < count; i++)
            {
                if (fieldsInfo.GetCanWrite(i, false))//不需要只读名称
                {
                    FieldDefine fieldDefine = fieldsInfo.GetFieldDefine(i);
                    int field_UId = definitionCache.GetFieldUID(fieldDefine);
                    RelatedFormulas related = formulaCache.GetRelatedFormulas(context, taskId, defaultSchemeId, field_UId);
                    if (related != null)
                    {
                        foreach (int fmlId in related.WriteFormulaIds)
                        {
                            // Negative ids are dropped here, unlike GetRelatedCheckFormulaIds,
                            // which keeps them.
                            if (fmlId >= 0) //不是变量公式
                            {
                                FormulaDefine fml = runtime.QueryFormulaDefine(fmlId);
                                if (fml != null && fml.UseCalculate) //只需要计算公式
                                {
                                    relatedFmls[fmlId] = fml;
                                }
                            }
                        }
                        foreach (int fmlId in related.ReadFormulaIds)
                        {
                            if (fmlId >= 0) //不是变量公式
                            {
                                FormulaDefine fml = runtime.QueryFormulaDefine(fmlId);
                                if (fml != null && fml.UseCalculate)
                                {
                                    relatedFmls[fmlId] = fml;
                                }
                            }
                        }
                    }
                }
            }

            // Breadth-first closure: each round takes the formulas added in the last round, finds
            // the fields they write, and adds unseen calculation formulas that read or write those
            // fields. It stops because only new ids are added. For example, if F is written by 1,
            // 1 writes G and G is read by 2, the rounds give {1}, then {2}, then nothing, for a
            // result of {1, 2}.
            if (recursive)
            {
                List<FormulaDefine> lastFmls = new List<FormulaDefine>(relatedFmls.Count);
                lastFmls.AddRange(relatedFmls.Values);
                while (lastFmls.Count > 0)
                {
                    List<FormulaDefine> newFmls = new List<FormulaDefine>();
                    //解析这些公式的关联公式
                    for (int i = 0, count = lastFmls.Count; i < count; i++)
                    {
                        List<int> writeFields = formulaCache.GetFormulaWriteUIds(taskId, defaultSchemeId,
                            lastFmls[i].FormID, lastFmls[i].ID);
                        if (writeFields != null)
                        {
                            foreach (int relatedUId in writeFields)
                            {
                                RelatedFormulas related = formulaCache.GetRelatedFormulas(context, taskId, defaultSchemeId, relatedUId);
                                if (related != null)
                                {
                                    foreach (int fmlId in related.WriteFormulaIds)
                                    {
                                        if (fmlId < 0) //只取后台公式
                                        {
                                            continue;
                                        }
                                        FormulaDefine fmlDefine = runtime.QueryFormulaDefine(fmlId);
                                        //只需要计算公式
                                        if (fmlDefine != null && fmlDefine.UseCalculate && !relatedFmls.ContainsKey(fmlId))
                                        {
                                            relatedFmls.Add(fmlId, fmlDefine);
                                            newFmls.Add(fmlDefine);
                                        }
                                    }
                                    foreach (int fmlId in related.ReadFormulaIds)
                                    {
                                        if (fmlId < 0) //只取后台公式
                                        {
                                            continue;
                                        }
                                        FormulaDefine fmlDefine = runtime.QueryFormulaDefine(fmlId);
                                        //只需要计算公式
                                        if (fmlDefine != null && fmlDefine.UseCalculate && !relatedFmls.ContainsKey(fmlId))
                                        {
                                            relatedFmls.Add(fmlId, fmlDefine);
                                            newFmls.Add(fmlDefine);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    lastFmls = newFmls;
                }
            }
            // The order follows the dictionary's key enumeration.
            return new System.Collections.Generic.List<int>(relatedFmls.Keys);
        }

        /// <summary>
        /// Lists the auto (not manual) calculation formulas of formId under schemeId, keeping
        /// expressions whose write field is writable in this query and whose read fields all belong
        /// to the query.
        /// </summary>
        public override List<Expression> GetIncludingAutoCalcFormulas(IContext context, int taskId, int schemeId, int formId)
        {
            FmlCalcParams fmlRunParams = new FmlCalcParams(taskId, schemeId);
            fmlRunParams.RunFormId = formId;
            fmlRunParams.RunAutoCalc = true;
            fmlRunParams.RunManualCalc = false;
            DataQueryBuilder builder = BuildQuery(context);
            // true turns on the write-field check in FilterExpression.
            QueryExpressionFinder help = new QueryExpressionFinder(builder, true);
            FormulaCacheManager formulaCache = (FormulaCacheManager)context.GetRolContext().
                Instance.FormulaCache;
            // ListCalcFormulas passes each formula's expressions to FilterExpression, and matches
            // accumulate in help.FoundExpressions.
            formulaCache.ListCalcFormulas(context, new FormulaSelector(fmlRunParams), new FormulaListor(help.FilterExpression));
            return help.FoundExpressions;
        }
        #endregion

        #region 金额转换汇率实现

        /// <summary>
        /// 添加金额转换信息，将根据查询出来的结果判断是否进行转换
        /// </summary>
        /// <param name="amountConversionInfo">AmountConversionInfo</param>
        public void AddAmountConversionInfo(AmountConversionInfo amountConversionInfo)
        {
            // A null argument throws instead of being treated as clearing;
            // ClearAmountConversionInfos does that.
            if (amountConversionInfo == null)
            {
                throw new ArgumentNullException("amountConversionInfo");
            }
            // A second conversion throws until ClearAmountConversionInfos removes the first.
            if (_amountConversionInfo != null)
            {
                throw new NotSupportedException("金额转换信息已经设置，目前仅支持设置一个");
            }
            _amountConversionInfo = amountConversionInfo;
        }

        /// <summary>
        /// 清空之前通过AddAmountConversionInfo添加的金额转换信息
        /// </summary>
        public void ClearAmountConversionInfos()
        {
            // Later executions return unconverted amounts.
            _amountConversionInfo = null;
        }

        #endregion
    }

    /// <summary>
    /// Takes a snapshot at construction of the builder's read UIDs (all query fields) and write
    /// UIDs (writable result columns); each FilterExpression call appends to FoundExpressions and
    /// never clears it.
    /// </summary>
    internal class QueryExpressionFinder
    {
        private bool _filterWriteFields;
        private readonly HashSet<int> _readUids = new HashSet<int>();
        private readonly HashSet<int> _writeUids = new HashSet<int>();
        public readonly List<Expression> FoundExpressions = new List<Expression>();
        public QueryExpressionFinder(DataQueryBuilder queryBuilder, bool filterWriteFields)
        {
            this._filterWriteFields = filterWriteFields;
            QueryFields fields = queryBuilder.QueryFields;
            foreach (QueryField field in fields)
            {
                // Every query field counts as readable, whether or not its column is writable.
                _readUids.Add(field.UID);
            }
            FieldsInfoImpl fieldsInfo = queryBuilder.ResultTable._fieldsInfo;
            for (int i = 0, count = fieldsInfo.FieldCount; i < count; i++)
            {
                if (fieldsInfo.GetCanWrite(i, false))//不需要只读名称
                {
                    FieldDefine fieldDefine = fieldsInfo.GetFieldDefine(i);
                    int field_UId = queryBuilder.Cache.GetFieldUID(fieldDefine);
                    this._writeUids.Add(field_UId);
                }
            }
        }

        public void FilterExpression(FormulaDefine formula, List<Expression> expressions)
        {
            foreach (Expression expr in expressions)
            {
                // When _filterWriteFields is false, any write field passes.
                if (!(_filterWriteFields) || _writeUids.Contains(expr.WriteFieldUID))
                {
                    // IsSupersetOf accepts an expression with no read fields. For example, with
                    // read UIDs {1,2,3}, reads {1,3} pass and reads {1,4} fail.
                    if (_readUids.IsSupersetOf(expr.ReadFieldUIDs))
                    {
                        FoundExpressions.Add(expr);
                    }
                }
            }
        }
    }
}
