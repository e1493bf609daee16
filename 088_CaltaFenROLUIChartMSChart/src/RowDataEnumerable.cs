/*
 * Walks along one row of a chart data resource and yields the value in each column in turn, so
 * that the row can be bound as a chart sequence. The object is its own enumerator, because
 * GetEnumerator returns this. Its column cursor is therefore shared: once a pass has run to the
 * end, later passes yield nothing until Reset is called. The column count is read once, at
 * construction.
 */
using System.Collections;

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    public class RowDataEnumerable : IEnumerable, IEnumerator
    {
        #region Fields
        private readonly IChartDataResource _DataResource;
        private readonly int _RowIndex;
        private readonly int colCount;
        private int curColIndex = -1;
        #endregion

        #region Init
        public RowDataEnumerable(IChartDataResource dataResource, int rowIndex)
        {
            _DataResource = dataResource;
            _RowIndex = rowIndex;
            colCount = dataResource.ColCount;
        }
        #endregion

        #region Implementation
        public IEnumerator GetEnumerator()
        {
            return this;
        }

        public bool MoveNext()
        {
            curColIndex++;
            if (curColIndex < colCount)
            {
                return true;
            }
            return false;
        }

        public void Reset()
        {
            curColIndex = -1;
        }

        public object Current
        {
            get { return _DataResource.GetValue(curColIndex, _RowIndex); }
        }
        #endregion
    }
}
