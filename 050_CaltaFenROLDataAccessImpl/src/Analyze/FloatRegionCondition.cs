/*
 * Holds the parsed list filter and list condition of one floating region, together with its
 * number. At construction it works out whether each is floating, meaning its executor has at least
 * one region dimension; a null executor leaves the flag false.
 */
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.View;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    class FloatRegionCondition
    {
        #region 构造方法
		public FloatRegionCondition(int num, RegionExecutor listFliterExecutor, EvalItem listFliterEvalItem, RegionExecutor listConditionExecutor, EvalItem listConditionEvalItem)
        {
            this.Num = num;
			this.ListFliterExecutor = listFliterExecutor;
			this.ListFliterEvalItem = listFliterEvalItem;
			this.ListConditionExecutor = listConditionExecutor;
			this.ListConditionEvalItem = listConditionEvalItem;

			if(null != ListFliterExecutor)
			{
				ListFliterIsFloat = (ListFliterExecutor.RegionDimensions.Count > 0);
			}

			if (null != ListConditionExecutor)
			{
				ListConditionIsFloat = (ListConditionExecutor.RegionDimensions.Count > 0);
			}
        }
        #endregion

        #region 公共属性

        /// <summary>
        /// 浮动区域编号
        /// </summary>
        public int Num { get; private set; }

        /// <summary>
        /// The executor and its eval item come from the same parsed list filter expression. Both
        /// are null when parsing gave no expression.
        /// </summary>
        public RegionExecutor ListFliterExecutor { get; private set; }
		public EvalItem ListFliterEvalItem { get; private set; }
		public bool ListFliterIsFloat {get; private set;}

		public RegionExecutor ListConditionExecutor { get; private set; }
		public EvalItem ListConditionEvalItem { get; private set; }
		public bool ListConditionIsFloat { get; private set; }

        #endregion
    }
}
