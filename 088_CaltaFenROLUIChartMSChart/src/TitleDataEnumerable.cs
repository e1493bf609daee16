using System.Collections;

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    /// <summary>
    /// Lazily walks the titles of the rows (isRowTitle) or of the columns of the chart's data,
    /// the levels of a title joined by levelSplit; like FieldDataEnumerable it is its own
    /// enumerator.
    /// </summary>
    public class TitleDataEnumerable : IEnumerable, IEnumerator
    {
        private readonly IChartDataResource _DataResource;
        private readonly string _LevelSplit;
        private readonly bool _IsRowTitle;
        private readonly int count;
        private int curIndex = -1;

        public TitleDataEnumerable(IChartDataResource dataResource, string levelSplit, bool isRowTitle)
        {
            _DataResource = dataResource;
            _LevelSplit = levelSplit;
            _IsRowTitle = isRowTitle;
            count = isRowTitle ? dataResource.RowCount : dataResource.ColCount;
        }

        public IEnumerator GetEnumerator()
        {
            return this;
        }

        public bool MoveNext()
        {
            curIndex++;
            return curIndex < count;
        }

        public void Reset()
        {
            curIndex = -1;
        }

        public object Current
        {
            get
            {
                return _IsRowTitle ? _DataResource.GetRowTitle(curIndex, _LevelSplit) : _DataResource.GetColTitle(curIndex, _LevelSplit);
            }
        }
    }
}
