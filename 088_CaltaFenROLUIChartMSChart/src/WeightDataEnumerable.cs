using System.Collections;

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    /// <summary>
    /// Lazily walks one column's values down the rows as their share of the column's total, in
    /// percent (the data of the "比重(%)" series); a column totalling 0 gives 0 throughout. Like
    /// FieldDataEnumerable it is its own enumerator.
    /// </summary>
    public class WeightDataEnumerable : IEnumerable, IEnumerator
    {
        private readonly IChartDataResource _DataResource;
        private readonly int _ColIndex;
        private readonly int rowCount;
        private readonly double total;
        private int curRowIndex = -1;

        public WeightDataEnumerable(IChartDataResource dataResource, int colIndex)
        {
            _DataResource = dataResource;
            _ColIndex = colIndex;
            rowCount = dataResource.RowCount;
            for (int row = 0; row < rowCount; row++)
            {
                total += dataResource.GetValue(colIndex, row);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this;
        }

        public bool MoveNext()
        {
            curRowIndex++;
            return curRowIndex < rowCount;
        }

        public void Reset()
        {
            curRowIndex = -1;
        }

        public object Current
        {
            get { return total == 0 ? 0 : _DataResource.GetValue(_ColIndex, curRowIndex) * 100 / total; }
        }
    }
}
