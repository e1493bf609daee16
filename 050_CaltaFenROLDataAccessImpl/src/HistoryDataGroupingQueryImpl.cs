/*
 * Runs grouped queries over history data, adding grouping settings, per-column gather types,
 * paging, amount conversion and a data-region total fix to the common query state. ExecuteQuery
 * raises BeforeExcuteEvent, pads the gather types, completes the defaults, then passes itself to
 * HistoryGroupingQueryBuilder. The builder converts it into a dictionary of GroupingQueryImpl
 * infos, each of which is completed, built, run and read back as the result table. Grouping is
 * given either through GrpByColumns or through the obsolete GroupingColumns and SummarizingMethod
 * members, whose accessors throw when the two styles are mixed. InternalGrpByColumns turns the
 * legacy settings into a GrpByColumnsDef.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Impl
{
    public class HistoryDataGroupingQueryImpl : CommonQueryImpl, CaltaFen.ROL.DataAccess.IGroupingQuery, CaltaFen.ROL.DataAccess.ICommonQuery
    {

        public HistoryDataGroupingQueryImpl(DefinitionsCache definitionsCache)
            : base(definitionsCache)
        {
        }

        /// <summary>
        /// Index-aligned with _columnObjects. Entries missing for later columns are padded with
        /// None on demand.
        /// </summary>
        internal List<FieldGatherType> _gatherTypes = new List<FieldGatherType>();
        /// <summary>
        /// Zero unless SetPagingInfo is called; the values go to the runner unchanged.
        /// </summary>
        private int _rowsPerPage = 0;
        private int _pageIndex = 0;
        private GrpByColumnsDef _grpByColumns;
        private List<int> _groupingColumns;
        private SummarizingMethod _summarizingMethod = SummarizingMethod.None;
        /// <summary>
        /// Backing delegate for BeforeExcuteEvent, whose add and remove accessors are synchronized.
        /// </summary>
        private event BeforeGroupExcuteHandler beforeExcuteEvent;
        private AmountConversionInfo _amountConversionInfo = null;

        private DataRegTotalInfo _dataRegTotalInfo = null;

        /// <summary>
        /// 分组流程开始前触发。
        /// </summary>
        public event BeforeGroupExcuteHandler BeforeExcuteEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                beforeExcuteEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                beforeExcuteEvent -= value;
            }
        }

        /// <summary>
        /// 处理数据区域的数据统计查询。
        /// </summary>
        /// <returns></returns>
        public CaltaFen.ROL.DataAccess.IReadonlyTable ExecuteQuery(IContext context)
        {
            // Handlers run before padding and default completion, so they can still add columns or
            // change settings.
            if (this.beforeExcuteEvent != null)
                this.beforeExcuteEvent(this);

            AssureGatherTypesCount();

            // 设置默认值
            CheckAndComplete();

            DefinitionsCache dataDefCache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
            var dataBuilder = new HistoryGroupingQueryBuilder(dataDefCache, this.DefaultTaskId, context);
            // CheckAndComplete has made MasterKeys non-null; the period entry itself may still be
            // null.
            dataBuilder.CurrentWorkPeriod = (string)this.MasterKeys["时期"];
            var queryInfos = dataBuilder.ConvertToHistoryGroupInfo(this, context);
            // Each converted info gets its own default completion, separate from this query's.
            CheckAndComplete(queryInfos);

            // The builder steps run in a fixed order: build, page, run, reset, dispose and keep
            // the table. The optional conversion and total fix follow, and the table is read last.
            dataBuilder.BuildGroupingQuery(queryInfos, false);
            dataBuilder.SetupRunner(this._rowsPerPage, this._pageIndex);
            dataBuilder.RunnerCheckRunTask(queryInfos);
            dataBuilder.RunnerResetAll();
            dataBuilder.RunnerDispose();
            dataBuilder.KeepTableAsQueryResult(false);
            var convInfo = this._amountConversionInfo;
            if(convInfo != null)
            {
                dataBuilder.DoAmountConversion(convInfo);
            }
            var tdRegTotalInfo = this._dataRegTotalInfo;
            if (tdRegTotalInfo != null)
            {
                dataBuilder.FixTotalFieldValue(context, tdRegTotalInfo);
            }
            return dataBuilder.GetResultTable();

        }

        /// <summary>
        /// 复杂指标包含的详细指标值进行聚合的方式。
        /// </summary>
        /// <param name="columnIndex">列序号。</param>
        /// <returns></returns>
        public FieldGatherType GetGatherType(int columnIndex)
        {
            // Padding first lets any index below the column count succeed. A larger index throws
            // from List.
            AssureGatherTypesCount();
            return _gatherTypes[columnIndex];
        }

        /// <summary>
        /// 分组使用的指标列序号与聚合字段的序号。
        /// </summary>
        /// <returns></returns>
        [Obsolete("已废弃，由 IGroupingQuery.GrpByColumns 属性代替。")]
        public List<int> GroupingColumns
        {
            get
            {
                // Reading this getter creates the list, which switches the query into legacy mode.
                // After that the GrpByColumns setter throws.
                if (_grpByColumns != null)
                    throw new ArgumentException("GrpByColumns属性已经被设置了值，不能同时使用。");

                List<int> groupingNow = _groupingColumns;
                if (groupingNow == null)
                {
                    _groupingColumns = groupingNow = new List<int>();
                }

                return groupingNow;
            }
        }

        public GrpByColumnsDef GrpByColumns
        {
            get
            {
                return _grpByColumns;
            }
            set
            {
                // Null is rejected, and so is any earlier use of the legacy members.
                if (value == null)
                    throw new ArgumentNullException("GrpByColumns");
                if (_groupingColumns != null)
                    throw new ArgumentException("已废弃的属性GroupingColumns已经被设置了值，不能与本属性同时使用。");
                if (_summarizingMethod != SummarizingMethod.None)
                    throw new ArgumentException("已废弃的属性SummarizingMethod已经被设置了值，不能与本属性同时使用。");

                _grpByColumns = value;
            }
        }

        internal GrpByColumnsDef InternalGrpByColumns
        {
            get
            {
                // Returns GrpByColumns when it is set. Otherwise a new definition is built on each
                // call. Example: SummarizingMethod All with GroupingColumns [0, 2] gives a
                // GrpBySummarizingGroup(All) containing 0 and 2.
                var grpByColumns = _grpByColumns;
                if (grpByColumns != null)
                    return grpByColumns;

                if (this._summarizingMethod != SummarizingMethod.None)
                {   // 内部使用老的属性
                    grpByColumns = new GrpBySummarizingGroup(_summarizingMethod);
                }
                else
                {
                    grpByColumns = new GrpByColumns();
                }
                var grpColumns = _groupingColumns;
                if (grpColumns != null)
                {
                    for (int i = 0, len = grpColumns.Count; i < len; ++i)
                    {
                        grpByColumns.Add(grpColumns[i]);
                    }
                }

                return grpByColumns;
            }
        }

        [Obsolete("已过时，由GroupingQueryImpl.SummarizingMethod属性代替。")]
        public bool RollUp
        {
            get
            {
                return (SummarizingMethod == SummarizingMethod.All);
            }
            set
            {
                // Setting false clears only All and leaves other methods alone. Both branches go
                // through the SummarizingMethod setter, so they throw once GrpByColumns is set.
                if (value)
                    SummarizingMethod = SummarizingMethod.All;
                else
                {
                    if (SummarizingMethod == SummarizingMethod.All)
                        SummarizingMethod = SummarizingMethod.None;
                }
            }
        }

        /// <summary>
        /// 指定 复杂指标包含的详细指标值 进行聚合的方式。
        /// </summary>
        /// <param name="columnIndex">列序号。</param>
        /// <param name="gatherType">聚合方式。</param>
        public void SetGatherType(int columnIndex, FieldGatherType gatherType)
        {
            // Padding before the write makes any index below the column count valid.
            AssureGatherTypesCount();
            _gatherTypes[columnIndex] = gatherType;
        }

        /// <summary>
        /// 设置查询的分页信息
        /// </summary>
        /// <param name="rowsPerPage">每页行数</param>
        /// <param name="pageIndex">要返回数据的页索引</param>
        public void SetPagingInfo(int rowsPerPage, int pageIndex)
        {
            _rowsPerPage = rowsPerPage;
            _pageIndex = pageIndex;
        }

        /// <summary>
        /// 针对记录的汇总方式
        /// </summary>
        [Obsolete("已废弃，由 IGroupingQuery.GrpByColumns 属性代替。")]
        public SummarizingMethod SummarizingMethod
        {
            get
            {
                return _summarizingMethod;
            }
            set
            {
                // Mirrors the check in the GrpByColumns setter, so the two styles cannot be
                // combined in either order.
                if (_grpByColumns != null)
                    throw new ArgumentException("GrpByColumns属性已经被设置了值，不能同时使用。");

                _summarizingMethod = value;
            }
        }

        /// <summary>
        /// 指定是否要返回详细数据。
        /// </summary>
        /// <value><c>true</c> 表示要返回详细数据集； 否则表示只要统计数据，详细数据集为空而不是 <c>null</c> 。</value>
        public bool WantDetail { get; set; }

        /// <summary>
        /// 指定是否需要把汇总记录和明细记录排在一起按顺序排序。
        /// </summary>
        /// <value><c>true</c> 表示明细记录和汇总记录要排在一起排序；否则每种记录分开排序。</value>
        public bool SortGroupingAndDetailRows { get; set; }

        /// <summary>
        /// 添加金额转换信息。
        /// </summary>
        /// <param name="amountConversionInfo">The amount conversion info.</param>
        public void AddAmountConversionInfo(AmountConversionInfo amountConversionInfo)
        {
            // Only one conversion is accepted. Call ClearAmountConversionInfos before setting
            // another.
            if (amountConversionInfo == null)
             {
                 throw new ArgumentNullException("amountConversionInfo");
             }
            if (this._amountConversionInfo != null)
            {
                throw new NotSupportedException("金额转换信息已经设置，目前仅支持设置一个");
            }
            this._amountConversionInfo = amountConversionInfo;
        }

        /// <summary>
        /// 清除金额转换的信息。
        /// </summary>
        public void ClearAmountConversionInfos()
        {
            this._amountConversionInfo = null;
        }

        public void AddDataRegTotalInfo(DataRegTotalInfo dataRegTotalInfo)
        {
            // Same single-value rule as amount conversion, but reported with plain Exception.
            if(dataRegTotalInfo == null)
            {
                throw new Exception("添加的数据区域分级合计信息为空！");
            }
            if(this._dataRegTotalInfo != null)
            {
                throw new Exception("当前数据区域的分级合计信息已存在！");
            }
            this._dataRegTotalInfo = dataRegTotalInfo;
        }

        public void ClearDataRegTotalInfo()
        {
            this._dataRegTotalInfo = null;
        }

        public void CheckAndComplete(Dictionary<int, GroupingQueryImpl> queryInfos)
        {
            // Runs the base CheckAndComplete on each converted info: master keys, version key and
            // version dates.
            foreach (var item in queryInfos)
            {
                var info = item.Value;
                info.CheckAndComplete();
            }
        }

        private void AssureGatherTypesCount()
        {
            // Only appends: with 2 gather types and 5 columns, three None entries are added. It
            // never shrinks the list.
            for (int i = this._gatherTypes.Count, cnt = this._columnObjects.Count; i < cnt; ++i)
            {
                this._gatherTypes.Add(FieldGatherType.None);
            }
        }
    }
}
