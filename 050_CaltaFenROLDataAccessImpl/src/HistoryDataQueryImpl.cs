/*
 * Runs read-only queries against historical point-in-time data, and also answers which formulas
 * relate to the fields of a query. ExecuteQuery and ExecuteReader follow the same sequence. Each
 * first checks that the context's compiled definitions cache is the same object this query was
 * created with, then invokes any before-execute handlers and completes the definitions. It then
 * hands itself to a HistoryQueryBuilder, which converts the query into keyed history query infos,
 * builds, pages and runs them, tears down the runner and returns the result table, applying at
 * most one amount conversion. Paging info and the conversion are stored in fields beforehand and
 * read only at execution time. The formula helpers pick a default formula scheme, build a regular
 * DataQueryBuilder and scan its writable result fields, while update and calc-formula requests
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.Nep;
using com.miletra.expression.query;

namespace CaltaFen.ROL.DataAccess.Impl
{
    public class HistoryDataQueryImpl : CommonQueryImpl, IDataQuery
    {
        /// <summary>
        /// Page size and page index, passed unchanged to SetupRunner by both execution methods;
        /// both stay zero until SetPagingInfo is called.
        /// </summary>
        private int _rowsPerPage;
        private int _pageIndex;
        /// <summary>
        /// Multicast delegate behind BeforeExcuteEvent, invoked with this query before
        /// CheckAndComplete, so handlers can still alter the query definition.
        /// </summary>
        private BeforeExcuteHandler _beforeExcuteHandler;

        public HistoryDataQueryImpl(Definitions.DefinitionsCache definitionsCache)
            : base(definitionsCache)
        {
        }

        /// <summary>
        /// Only stores the values with no range check; it must be called before ExecuteQuery or
        /// ExecuteReader for them to take effect.
        /// </summary>
        public void SetPagingInfo(int rowsPerPage, int pageIndex)
        {
            _rowsPerPage = rowsPerPage;
            _pageIndex = pageIndex;
        }

        /// <summary>
        /// The accessors lock on the instance so that concurrent subscribe and unsubscribe calls
        /// combine the delegate one at a time.
        /// </summary>
        public event BeforeExcuteHandler BeforeExcuteEvent
        {
            add
            {
                lock (this)
                {
                    _beforeExcuteHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _beforeExcuteHandler -= value;
                }
            }
        }

        /// <summary>
        /// Completes each converted history query info in dictionary order and ignores the keys; it
        /// runs after ConvertToHistoryInfo so the converted queries are completed as well as this
        /// one.
        /// </summary>
        public void CheckAndComplete(Dictionary<int, CommonQueryImpl> queryInfos)
        {
            foreach (KeyValuePair<int, CommonQueryImpl> item in queryInfos)
            {
                item.Value.CheckAndComplete();
            }
        }

        /// <summary>
        /// Holds at most one conversion; it is applied to the result only when it is non-null at
        /// execution time.
        /// </summary>
        private AmountConversionInfo _amountConversionInfo;
        /// <summary>
        /// Throws ArgumentNullException for null and NotSupportedException when a conversion is
        /// already set, so ClearAmountConversionInfos must be called before replacing one.
        /// </summary>
        public void AddAmountConversionInfo(AmountConversionInfo amountConversionInfo)
        {
            if (amountConversionInfo == null)
                throw new ArgumentNullException("amountConversionInfo");

            if (_amountConversionInfo != null)
                throw new NotSupportedException("金额转换信息已经设置，目前仅支持设置一个");

            _amountConversionInfo = amountConversionInfo;
        }

        public void ClearAmountConversionInfos()
        {
            _amountConversionInfo = null;
        }

        /// <summary>
        /// The cache check compares references, so a different but equivalent cache instance in the
        /// context also raises IncorrectQueryException.
        /// </summary>
        public IDataTable ExecuteQuery(IContext context)
        {
            Definitions.DefinitionsCache rt = (Definitions.DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
            if (!object.ReferenceEquals(rt, DefinitionsCache))
            {
                throw new IncorrectQueryException("查询实例已经发生变化");
            }

            #region 验证查询实例的完整性

            //进行前置脚本计算。此处相对于计算查询环境是统一对待的，因此做在数据查询实现对象里面进行处理
            if (_beforeExcuteHandler != null)
            {
                _beforeExcuteHandler.Invoke(this);
            }
            #endregion

            //检查和补全相关定义
            CheckAndComplete();
            //将当前查询环境转换为历史时点查询环境
            HistoryQueryBuilder builder = new HistoryQueryBuilder(rt, DefaultTaskId, context);
            // The period master key must hold a string or the cast throws; the builder takes it as
            // its current work period before converting.
            builder.CurrentWorkPeriod = (string)MasterKeys["时期"];
            Dictionary<int, CommonQueryImpl> historyQueryInfos = builder.ConvertToHistoryInfo(this, context);
            CheckAndComplete(historyQueryInfos);

            //生成数据查询对象
            builder.BuildDataQuery(historyQueryInfos, false);
            //设置分页信息
            builder.SetupRunner(_rowsPerPage, _pageIndex);
            //执行
            builder.RunnerCheckRunTask(historyQueryInfos);
            //清除各个单位的上下文环境
            builder.RunnerResetAll();
            //释放，确保各个临时表可以即时释放读锁空间
            builder.RunnerDispose();
            //处理中间结果
            builder.KeepTableAsQueryResult(false);
            //处理金额转换
            AmountConversionInfo conversionInfo = _amountConversionInfo;
            if (conversionInfo != null)
            {
                builder.DoAmountConversion(conversionInfo);
            }
            //构造结果
            HistoryReadonlyTableImpl results = builder.GetResultTable();

            return results;
        }

        /// <summary>
        /// Builds a regular, non-history DataQueryBuilder over the current definitions for the
        /// formula helpers. It applies the same cache identity check, copies Versions before
        /// building and sets the work period afterwards.
        /// </summary>
        internal DataQueryBuilder BuildQuery(CaltaFen.Nep.IContext context)
        {
            Definitions.DefinitionsCache rt = (Definitions.DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
            if (!object.ReferenceEquals(rt, DefinitionsCache))
            {
                throw new IncorrectQueryException("查询实例已经发生变化");
            }
            //检查和补全相关定义
            CheckAndComplete();

            DataQueryBuilder builder = new DataQueryBuilder(rt);
            builder.Versions = this.Versions;
            builder.BuildQuery(context, this, false);
            builder.CurrentWorkPeriod = (string)MasterKeys["时期"];
            return builder;
        }

        /// <summary>
        /// Chooses the first scheme, in enumeration order, that the user can read, that is not
        /// listed in the menu, and that enables calculation (isCalc) or checking (not isCalc). For
        /// example, if scheme 3 is listed in the menu and scheme 5 is readable with UseCheck set, a
        /// check request picks 5. It returns null with defaultSchemeId 0 when nothing matches.
        /// </summary>
        private DataQueryBuilder BuildQuery_Fml(Nep.IContext context, int taskId, out int defaultSchemeId, bool isCalc)
        {
            ICollection<ROL.Definitions.FormulaSchemeDefine> allSchems = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).GetAllFormulaSchemeDefines(taskId);

            defaultSchemeId = 0;

            foreach (ROL.Definitions.FormulaSchemeDefine scheme in allSchems)
            {
                if (DataAuthority.CanReadScheme(context, scheme.ID)
                    && defaultSchemeId <= 0
                    && !(scheme.ListInMenu))
                {
                    // Because && binds tighter than ||, this reads (isCalc and UseCalculate) or
                    // (not isCalc and UseCheck).
                    if (isCalc && scheme.UseCalculate || !isCalc && scheme.UseCheck)
                    {
                        defaultSchemeId = scheme.ID;
                        break;
                    }
                }
            }

            if (defaultSchemeId <= 0)
                return null;

            return BuildQuery(context);
        }

        /// <summary>
        /// Returns the indexes of writable result fields whose related formulas in the default
        /// calculation scheme include an auto-executing write. The list is empty when no scheme
        /// qualifies.
        /// </summary>
        public List<int> GetAutoCalcFieldIndexes(CaltaFen.Nep.IContext context, int taskId)
        {
            int defaultSchemeId;

            List<int> results = new List<int>();
            DataQueryBuilder builder = BuildQuery_Fml(context, taskId, out defaultSchemeId, true);
            if (builder == null)
                return results;

            FieldsInfoImpl fieldsInfo = builder.ResultTable._fieldsInfo;
            Formula.FormulaCacheManager fmlManager = (Formula.FormulaCacheManager)Context.GetRolContext(context).Instance.FormulaCache;
            for (int index = 0, count = fieldsInfo.FieldCount; index < count; index++)
            {
                if (fieldsInfo.GetCanWrite(index, false))
                {
                    // The field UID is taken from the builder child at the same index, which
                    // relies on children lining up with result fields.
                    QueryField qField = Definitions.DefinitionsCache.ExtractQueryField(builder.GetChild(index), false);
                    RelatedFormulas relatedFmls = fmlManager.GetRelatedFormulas(context, taskId, defaultSchemeId, qField.UID);
                    if (relatedFmls != null && relatedFmls.HasAutoExecWrite)
                        results.Add(index);
                }
            }

            return results;
        }

        /// <summary>
        /// Gathers the ids of check formulas that write or read any writable field in the default
        /// check scheme, removing duplicates with a HashSet. The returned order follows the set's
        /// enumeration, not field order.
        /// </summary>
        public List<int> GetRelatedCheckFormulaIds(CaltaFen.Nep.IContext context, int taskId)
        {
            int defaultSchemeId;

            HashSet<int> results = new HashSet<int>();
            DataQueryBuilder builder = BuildQuery_Fml(context, taskId, out defaultSchemeId, false);
            if (builder == null)
                return new List<int>(0);

            FieldsInfoImpl fieldsInfo = builder.ResultTable._fieldsInfo;
            Definitions.DefinitionsCache defCache = (Definitions.DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
            Formula.FormulaCacheManager fmlManager = (Formula.FormulaCacheManager)Context.GetRolContext(context).Instance.FormulaCache;
            ROL.Definitions.IFormulaDefinitionsController fmlController = ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();

            for (int index = 0, count = fieldsInfo.FieldCount; index < count; index++)
            {
                if (fieldsInfo.GetCanWrite(index, false))
                {
                    ROL.Definitions.FieldDefine fieldDefine = fieldsInfo.GetFieldDefine(index);
                    // Unlike GetAutoCalcFieldIndexes, the UID here is resolved from the field
                    // definition through the definitions cache.
                    int fieldUID = defCache.GetFieldUID(fieldDefine);

                    RelatedFormulas relatedFmls = fmlManager.GetRelatedFormulas(context, taskId, defaultSchemeId, fieldUID);
                    if (relatedFmls != null)
                    {
                        foreach (int fmlId in relatedFmls.WriteFormulaIds)
                        {
                            // Negative formula ids are kept without a definition lookup or
                            // UseCheck test.
                            if (fmlId < 0)
                            {
                                results.Add(fmlId);
                                continue;
                            }
                            ROL.Definitions.FormulaDefine fmlDefine = fmlController.QueryFormulaDefine(fmlId);
                            if (fmlDefine != null && fmlDefine.UseCheck)
                            {
                                results.Add(fmlId);
                            }
                        }

                        // Read-side formulas are filtered by the same rule as write-side ones, so
                        // a formula touching a field both ways is still listed once.
                        foreach (int fmlId in relatedFmls.ReadFormulaIds)
                        {
                            if (fmlId < 0)
                            {
                                results.Add(fmlId);
                                continue;
                            }
                            ROL.Definitions.FormulaDefine fmlDefine = fmlController.QueryFormulaDefine(fmlId);
                            if (fmlDefine != null && fmlDefine.UseCheck)
                            {
                                results.Add(fmlId);
                            }
                        }


                    }
                }
            }

            return new List<int>(results);
        }

        /// <summary>
        /// 历史时点的数据只读，不能打开更新。
        /// </summary>
        public IDataUpdator OpenForUpdate(CaltaFen.Nep.IContext context)
        {
            // Delegates to the two-argument overload, which throws, so no updater is ever
            // returned.
            return OpenForUpdate(context, false);
        }

        public IDataUpdator OpenForUpdate(CaltaFen.Nep.IContext context, bool deleteAllExistingData)
        {
            throw new NotSupportedException("历史数据只读，不能更新");
        }

        /// <summary>
        /// 计算公式要写入数据，历史时点的数据只读，没有可执行的计算公式。
        /// </summary>
        public List<int> GetRelatedCalcFormulaIds(CaltaFen.Nep.IContext context, int taskId, bool recursive)
        {
            throw new NotSupportedException("历史数据只读，不能执行计算公式");
        }

        /// <summary>
        /// Runs the same history pipeline as ExecuteQuery and returns the HistoryReadonlyTableImpl
        /// typed as IReadonlyTable.
        /// </summary>
        public IReadonlyTable ExecuteReader(CaltaFen.Nep.IContext context)
        {
            Definitions.DefinitionsCache rt = (Definitions.DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
            if (!object.ReferenceEquals(rt, DefinitionsCache))
            {
                throw new IncorrectQueryException("查询实例已经发生变化");
            }

            #region 验证查询实例的完整性

            //进行前置脚本计算。此处相对于计算查询环境是统一对待的，因此做在数据查询实现对象里面进行处理
            if (_beforeExcuteHandler != null)
            {
                _beforeExcuteHandler.Invoke(this);
            }
            #endregion

            //检查和补全相关定义
            CheckAndComplete();
            //将当前查询环境转换为历史时点查询环境
            HistoryQueryBuilder builder = new HistoryQueryBuilder(rt, DefaultTaskId, context);
            builder.CurrentWorkPeriod = (string)MasterKeys["时期"];
            Dictionary<int, CommonQueryImpl> historyQueryInfos = builder.ConvertToHistoryInfo(this, context);
            CheckAndComplete(historyQueryInfos);

            //生成数据查询对象
            builder.BuildDataQuery(historyQueryInfos, false);
            //设置分页信息
            builder.SetupRunner(_rowsPerPage, _pageIndex);
            //执行
            builder.RunnerCheckRunTask(historyQueryInfos);
            //清除各个单位的上下文环境
            builder.RunnerResetAll();
            //释放，确保各个临时表可以即时释放读锁空间
            builder.RunnerDispose();
            //处理中间结果
            builder.KeepTableAsQueryResult(false);
            //处理金额转换
            AmountConversionInfo conversionInfo = _amountConversionInfo;
            if (conversionInfo != null)
            {
                builder.DoAmountConversion(conversionInfo);
            }
            //构造结果
            HistoryReadonlyTableImpl results = builder.GetResultTable();

            return results;
        }
    }
}
