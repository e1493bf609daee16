/*
 * Holds an analysis range for one task: period, data area and selected unit keys, plus the total
 * number of unit rows the user may see, counted once in the constructor by loading the whole
 * entity view. Apart from DwRange, the values are filled only by CopyData from another range, as
 * the class note says. GetDwPrint turns the selection into a label of selected count over total
 * count.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    /// <summary>
    /// 注意：设置默认值时，需要调用CopyData（）
    /// </summary>
    public class AnalysisRangeDefault : IAnalysisRange
    {
        private const string AllEntityPrint = "所有单位";
        private const string PartEntityPrint = "部分单位";
        private const string BackslashPrint = "/";
        private const string LeftBracket = "[";
        private const string RightBracket = "]";
        protected int _allEntityCount;
        protected int _taskId;
        protected string _dataAreaCode;
        protected List<string> _dwRange;
        protected string _period;
        protected string _dataAreaTitle;
        protected string _periodTitle;

        public AnalysisRangeDefault(int taskId,IContext rolContext)
        {
            this._taskId = taskId;

            // The table is disposed right after Count is read; only the count is kept.
            using (IEntityTable entityTable = AnalysisConst.GetEntityTableWithAllRow(taskId,rolContext))
            {
                this._allEntityCount = entityTable.Count;
            }
        }

        public int TaskId
        {
            get
            {
                return this._taskId;
            }
        }

        public string DataAreaCode
        {
            get
            {
                return string.Empty;
            }
        }

        public List<string> DwRange
        {
            get
            {
                return this._dwRange;
            }
            set
            {
                this._dwRange = value;
            }
        }

        public string Period
        {
            get
            {
                return this._period;
            }
        }

        public string GetDwPrint()
        {
            // A null, empty or full selection is shown as all units: with 12 visible units and 12
            // keys, or none, the result is the all-units label plus [12/12]; with 5 keys it is the
            // part-units label plus [5/12]. The full case compares counts only, not which keys
            // were chosen.
            if (this.DwRange == null || this.DwRange.Count == 0 || this.DwRange.Count == this._allEntityCount)
            {
                return AnalysisRangeDefault.AllEntityPrint + AnalysisRangeDefault.LeftBracket +
                       this._allEntityCount + AnalysisRangeDefault.BackslashPrint + this._allEntityCount +
                       AnalysisRangeDefault.RightBracket;
            }
            return AnalysisRangeDefault.PartEntityPrint + AnalysisRangeDefault.LeftBracket +
                   this.DwRange.Count + AnalysisRangeDefault.BackslashPrint +
                   this._allEntityCount + AnalysisRangeDefault.RightBracket;
        }

        /// <summary>
        /// Copies references from the other range, so the DwRange list is shared with it rather
        /// than duplicated.
        /// </summary>
        public void CopyData(IAnalysisRange range)
        {
            this._periodTitle = range.PeriodTitle;
            this._period = range.Period;
            this._dataAreaTitle = range.DataAreaTitle;
            this._dataAreaCode = range.DataAreaCode;
            this._dwRange = range.DwRange;
        }

        public string DataAreaTitle
        {
            get
            {
                return this._dataAreaTitle;
            }
        }

        public string PeriodTitle
        {
            get
            {
                return this._periodTitle;
            }
        }
    }
}
