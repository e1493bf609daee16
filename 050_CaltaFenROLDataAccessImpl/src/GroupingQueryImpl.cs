using System;
using System.Collections.Generic;
using com.miletra.expression.executors;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Formula;
using CaltaFen.Nep;
using com.miletra.expression.nodes;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
	/// 用于实现创建一组通常情况下要产生报表的作业，它支持汇总，支持排序，支持属性透视，可以初始化数据集。
	/// 特别适用于财会表格报表的作业。
	/// 注意，本实现不支持 IQuery 接口的 setAllowCaseColumns(true) 属性
    /// 详细请查阅<see cref="IGroupingQuery"/>
	/// </summary>
    public class GroupingQueryImpl : CommonQueryImpl, IGroupingQuery
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="definitionsCache">定义缓存</param>
        public GroupingQueryImpl(DefinitionsCache definitionsCache)
            : base(definitionsCache)
        {
        }

#pragma warning disable 67
        /// <summary>
        ///  分组查询与执行前事件，可以执行事件操作
        /// </summary>
        public event BeforeGroupExcuteHandler BeforeExcuteEvent;
#pragma warning restore 67
        /// <summary>
        /// 分组方式
        /// </summary>
        private GrpByColumnsDef _grpByColumns;

        /// <summary>
        /// 分组方式
        /// </summary>
        public GrpByColumnsDef GrpByColumns
        {
            get
            {
                return _grpByColumns;
            }
            set
            {
                // GrpByColumns and the obsolete GroupingColumns/SummarizingMethod are mutually
                // exclusive, and each setter or getter throws if the other style is already in
                // use.
                if (value == null)
                {
                    throw new ArgumentNullException("GrpByColumns");
                }
                if (_groupingColumns != null)
                {
                    throw new ArgumentException("已废弃的属性GroupingColumns已经被设置了值，不能与本属性同时使用。");
                }
                if (_summarizingMethod != 0)
                {
                    throw new ArgumentException("已废弃的属性SummarizingMethod已经被设置了值，不能与本属性同时使用。");
                }
                _grpByColumns = value;
            }
        }

        internal GrpByColumnsDef InternalGrpByColumns
        {
            get
            {
                // An explicit GrpByColumns wins; otherwise an equivalent definition is built from
                // the obsolete settings on every read.
                GrpByColumnsDef gbc = _grpByColumns;
                if (gbc != null)
                {
                    return gbc;
                }
                if (_summarizingMethod != 0)
                {
                    gbc = new GrpBySummarizingGroup(_summarizingMethod);
                }
                else
                {
                    gbc = new GrpByColumns();
                }
                List<int> bv = _groupingColumns;
                if (bv != null)
                {
                    for (int i=0, c=bv.Count; i<c; i++)
                    {
                        gbc.Add(bv[i]);
                    }
                }
                return gbc;
            }
        }

        private List<int> _groupingColumns;

        /// <summary>
        /// 返回当前查询用于例归总的列。
        /// </summary>
        [Obsolete("已废弃，由 IGroupingQuery.GrpByColumns 属性代替。", false)]
        public List<int> GroupingColumns
        {
            get
            {
                if (_grpByColumns != null)
                {
                    throw new ArgumentException("GrpByColumns属性已经被设置了值，不能同时使用。");
                }
                // The list is created lazily, so a getter call alone marks the obsolete style as
                // used and blocks a later GrpByColumns assignment.
                return _groupingColumns ?? (_groupingColumns = new List<int>());
            }
        }

        internal List<FieldGatherType> _gatherTypes = new List<FieldGatherType>();

        private SummarizingMethod _summarizingMethod;
        /// <summary>
        /// 对已归总的分组进行进一步的多维归总。可以组合使用。
        /// </summary>
        [Obsolete("已废弃，由 IGroupingQuery.GrpByColumns 属性代替。", false)]
        public SummarizingMethod SummarizingMethod
        {
            get
            {
                return _summarizingMethod;
            }
            set
            {
                if (_grpByColumns != null)
                {
                    throw new ArgumentException("GrpByColumns属性已经被设置了值，不能同时使用。");
                }
                _summarizingMethod = value;
            }
        }

        /// <summary>
        /// 已过时，由 GroupingQueryImpl.SummarizingMethod 属性代替
        /// </summary>
        [Obsolete("已过时，由GroupingQueryImpl.SummarizingMethod属性代替。", false)]
        public bool RollUp
        {
            get { return SummarizingMethod == SummarizingMethod.RollUp; }
            set
            {
                if (value)
                {
                    SummarizingMethod = SummarizingMethod.RollUp;
                }
                else
                {
                    // Setting false clears the method only when it is RollUp, so another
                    // summarizing method is left untouched.
                    if (SummarizingMethod == SummarizingMethod.RollUp)
                    {
                        SummarizingMethod = SummarizingMethod.None;
                    }
                }
            }
        }

        /// <summary>
        /// 是否需要明细行。
        /// </summary>
        public bool WantDetail { get; set; }

        /// <summary>
        /// 是否将分组行与明细行一起排序。
        /// </summary>
        public bool SortGroupingAndDetailRows { get; set; }

        private int _rowsPerPage;

        private int _pageIndex;

        /// <summary>
        /// 获取指定字段的聚集类型，可能是：
        /// FieldGatherType.SUM       (1)---------------- 求某字段的总和     (用于支持 A into B Sum by C 的 SQL 语言)
        /// FieldGatherType.MAX       (2)---------------- 求某字段的最大值   (用于支持 A into B Max by C 的 SQL 语言)
        /// FieldGatherType.MIN       (3)---------------- 求某字段的最小值   (用于支持 A into B Min by C 的 SQL 语言)
        /// FieldGatherType.FIRST     (11)--------------- 求相同字段首值     (用于支持 A into B First by C 的 SQL 语言)
        /// FieldGatherType.SD        (12)--------------- 求相同字段中，字段值相同的记录数，如果不相同则为空值   (用于支持 A into B SD by C 的 SQL 语言)
        /// FieldGatherType.SUM2      (21)--------------- 求某字段的总和，只归总相邻的行 (用于支持 A into B Sum2 by C 的 SQL 语言)
        /// FieldGatherType.MAX2      (22)--------------- 求某字段的最大值，只归总相邻的行 (用于支持 A into B Max2 by C 的 SQL 语言)
        /// FieldGatherType.MIN2      (23)--------------- 求某字段的最小值，只归总相邻的行 (用于支持 A into B Min2 by C 的 SQL 语言)
        /// FieldGatherType.FIRST2    (31)--------------- 求相同字段首值，只归总相邻的行 (用于支持 A into B First2 by C 的 SQL 语言)
        /// FieldGatherType.SD2       (32)--------------- 求相同字段中，字段值相同的记录数，如果不相同则为空值，只归总相邻的行 (用于支持 A into B SD2 by C 的 SQL 语言)
        /// 备注，默认不支持 FieldGatherType.NONE (0) -------- 什么也不做（一般作为空值传递）
        /// </summary>
        /// <param name="columnIndex">归类列序号</param>
        /// <returns>归类类型</returns>
        public FieldGatherType GetGatherType(int columnIndex)
        {
            AssureGatherTypesCount();
            // Indexes outside the column range still throw, because the padding only reaches the
            // column count.
            return _gatherTypes[columnIndex];
        }

		private void AssureGatherTypesCount()
		{
			// Pads the list with NONE up to the column count; existing entries are kept and the
			// list is never shrunk.
			for (int i = _gatherTypes.Count, c = _columnObjects.Count; i < c; i++)
			{
				_gatherTypes.Add(FieldGatherType.NONE);
			}
		}

        /// <summary>
        /// 设置指定字段的聚集类型，详细请查阅GetGatherType
        /// </summary>
        /// <param name="columnIndex">归类列序号</param>
        /// <param name="gatherType">归类类型</param>
        public void SetGatherType(int columnIndex, FieldGatherType gatherType)
        {
            AssureGatherTypesCount();
            _gatherTypes[columnIndex] = gatherType;
        }

        /// <summary>
        /// 设置分页查询的信息
        /// </summary>
        /// <param name="rowsPerPage">每页行数</param>
        /// <param name="pageIndex">页码</param>
        public void SetPagingInfo(int rowsPerPage, int pageIndex)
        {
            _rowsPerPage = rowsPerPage;
            _pageIndex = pageIndex;
        }

        /// <summary>
        /// 执行当前查询，产生结果数据集表。如果有预置了默认值的字段，将自动插入该值
        /// （不会将插入行本身修改过的值清掉）。抛出 DataAccessException 异常。
		/// 如果需要将结果缓存到 kContext，则要求 kContext 必须是 ExecutorContext。
        /// </summary>
		/// <param name="context">上下文</param>
        /// <returns>详细请查阅<see cref="IReadonlyTable"/></returns>
        public IReadonlyTable ExecuteQuery(IContext context)
        {
            // Cube summarizing is rejected up front for MySQL.
            if (context.Dao.DatabaseType == CaltaFen.Nep.DA.DatabaseType.MySql && SummarizingMethod == SummarizingMethod.Cube)
            {
                throw new ROLDataException("MySql不支持Cube");
            }
            // Called again because columns can be added after the last SetGatherType or
            // GetGatherType call.
            AssureGatherTypesCount(); // 再次调用，在绕过本接口使用者调用以下方法后再未调（如ToString()）
            CheckAndComplete();

            // 准备上下文与执行环境
            DefinitionsCache defCache = (DefinitionsCache)Nep.Context.GetRolContext(context).Instance.CompiledCache;
            GroupingQueryBuilder eqBuilder = new GroupingQueryBuilder(defCache);
            eqBuilder.BuildGroupingQuery(context, this,false);
            // With any summarizing, the builder is told to skip the first cube row.
            if (SummarizingMethod != SummarizingMethod.None || GrpByColumns is GrpBySummarizingGroup)
            {
                eqBuilder._ignoreFirstCubeRow = 1;
            }
            ExprExecNetwork exprExecNetwork = eqBuilder.SetupRunner(context, _rowsPerPage, _pageIndex);
            // 执行查询
            exprExecNetwork.checkRunTask(MasterKeys);

            // 返回数据集，默认也是只读的
            DataTableImpl resultTable = (DataTableImpl)eqBuilder.ResultTable;

            // 清除计算网中对context的引用。因为config是全局的，可能会被其他线程访问，因而可能会导致本context发生泄漏。
            exprExecNetwork.ResetAll();
            // 释放多线程执行器
            exprExecNetwork.Dispose();

            resultTable.TableWrapper._keepTableAsQueryResult = false;

            // 按金额单位转换
            AmountConversionInfo aci = _amountConversionInfo;
            // Amount conversion runs before the total fix, so totals are corrected on values that
            // are already converted.
            if (aci != null)
            {
                resultTable.DoAmountConversion(aci);
            }

            // 修正当前数据区域的分级合计字段值
            DataRegTotalInfo drti = _dataRegTotalInfo;
            if (drti != null)
            {
                resultTable.FixTotalFieldValue(context, drti);
            }

            return resultTable;
        }

        private AmountConversionInfo _amountConversionInfo;
        
        private DataRegTotalInfo _dataRegTotalInfo;

        /// <summary>
        /// 取得当前数据集合中列具有自动填表计算属性（汇总公式/合计公式/报表条件赋值公式）的行
        /// （忽略当前用户权限）(优化改动点暂不考虑改动)
        /// </summary>
        /// <param name="context">IContext, gauss上下文，保证不为 null; IThreadData </param>
        /// <param name="taskId">任务 ID</param>
        /// <param name="schemeId">方案 ID，</param>
        /// <param name="formId">当前视图窗体 ID，仅用于过滤同以前版本的公式。设置 -1 表示对所有视图窗体生效。</param>
        /// <returns>行公式集合（List of DataExpression）</returns>
        public override List<Expression> GetIncludingAutoCalcFormulas(IContext context, int taskId, int schemeId, int formId)
        {
            CheckAndComplete();
            FmlCalcParams calcParams = new FmlCalcParams(taskId, schemeId);
            calcParams.RunFormId = formId;
            calcParams.RunAutoCalc = true;
            calcParams.RunManualCalc = false;

            DefinitionsCache defCache = (DefinitionsCache)Nep.Context.GetRolContext(context).Instance.CompiledCache;
            GroupingQueryBuilder eqBuilder = new GroupingQueryBuilder(defCache);
            eqBuilder.BuildGroupingQuery(context, this, false);
            QueryExpressionFinder finder = new QueryExpressionFinder(eqBuilder, false);

            FormulaCacheManager fmlCache = (FormulaCacheManager)Nep.Context.GetRolContext(context).Instance.FormulaCache;
            // 获取所有手工+行自动计算公式
            fmlCache.ListCalcFormulas(context, new FormulaSelector(calcParams), new FormulaListor(finder.FilterExpression));

            // 搜集全部实际参与的公式
            return finder.FoundExpressions;
        }
        
        /// <summary>
        /// 增加金额转换信息
        /// </summary>
        /// <param name="amountConversionInfo">AmountConversionInfo, 金额单位数据转换的信息</param>
        public void AddAmountConversionInfo(AmountConversionInfo amountConversionInfo)
        {
            if (amountConversionInfo == null)
            {
                throw new ArgumentNullException("amountConversionInfo");
            }
            // Only one conversion info and one total info can be set; the Clear methods must be
            // called before setting a new one.
            if (_amountConversionInfo != null)
            {
                throw new NotSupportedException("金额转换信息已经设置，目前仅支持设置一个");
            }
            _amountConversionInfo = amountConversionInfo;
        }

        /// <summary>
        /// 清除设置的信息
        /// </summary>
        public void ClearAmountConversionInfos()
        {
            _amountConversionInfo = null;
        }

        /// <summary>
        /// 添加当前数据区域的分级合计信息
        /// </summary>
        /// <param name="dataRegTotalInfo">CachedTable.DataRegTotalInfo, 当前数据区域分级合计信息</param>
        public void AddDataRegTotalInfo(DataRegTotalInfo dataRegTotalInfo)
        {
            if (dataRegTotalInfo == null)
            {
                throw new Exception("添加的数据区域分级合计信息为空！");
            }
            if (_dataRegTotalInfo != null)
            {
                throw new Exception("当前数据区域的分级合计信息已存在！");
            }
            _dataRegTotalInfo = dataRegTotalInfo;
        }

        /// <summary>
        /// 清空设置的信息
        /// </summary>
        public void ClearDataRegTotalInfo()
        {
            _dataRegTotalInfo = null;
        }
    }
}
