/*
 * Walks down one column of a chart data resource and yields the value in each row in turn, so that
 * the column can be bound as a chart sequence. The object is its own enumerator, because
 * GetEnumerator returns this. Its row cursor is therefore shared: once a pass has run to the end,
 * later passes yield nothing until Reset is called. The row count is read once, at construction.
 */
using System.Collections;

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    public class FieldDataEnumerable : IEnumerable, IEnumerator
    {
        #region Fields
        private readonly IChartDataResource _DataResource;
        private readonly int _ColIndex;
        private readonly int rowCount;
        private int curRowIndex = -1;
        #endregion

        #region Init
        public FieldDataEnumerable(IChartDataResource dataResource, int colIndex)
        {
            _DataResource = dataResource;
            _ColIndex = colIndex;
            rowCount = dataResource.RowCount;
        }
        #endregion

        #region Implementation
        public IEnumerator GetEnumerator()
        {
            return this;
        }

        public bool MoveNext()
        {
            curRowIndex++;
            if (curRowIndex < rowCount)
            {
                return true;
            }
            return false;
        }

        public void Reset()
        {
            curRowIndex = -1;
        }

        public object Current
        {
            get { return _DataResource.GetValue(_ColIndex, curRowIndex); }
        }
        #endregion
    }
}
