using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// A data region as the grid editor has laid it out: the region's layout, its bounds in the grid
    /// now (after the records of floating regions above or to the left were spread out), and for a
    /// floating region the records it shows, one record every RecSpan rows (RecDir 1) or columns
    /// (RecDir 2).
    /// </summary>
    public class RegionExtInfo
    {
        private readonly List<FormDataFloadRegionData> _records = new List<FormDataFloadRegionData>();

        public RegionExtInfo(IRegionInfo region)
        {
            Region = region;
        }

        public IRegionInfo Region { get; private set; }

        public string Id
        {
            get { return Region.Id; }
        }

        public int CardInputFormID
        {
            get { return Region.CardInputFormID; }
        }

        public bool IsFloat
        {
            get { return Region.IsFloat; }
        }

        public int RecDir
        {
            get { return Region.RecDir; }
        }

        /// <summary>
        /// Rows (RecDir 1) or columns (RecDir 2) of one record; at least 1.
        /// </summary>
        public int RecSpan
        {
            get { return Region.RecSpan > 0 ? Region.RecSpan : 1; }
        }

        /// <summary>
        /// Rows the region was moved down and columns it was moved right in the grid.
        /// </summary>
        public int RowShift { get; set; }

        public int ColShift { get; set; }

        /// <summary>
        /// Record places shown: the records, but never fewer than the region's least count or 1.
        /// </summary>
        public int RecCount { get; set; }

        /// <summary>
        /// True while the region's records are still being fetched by the background provider.
        /// </summary>
        public bool IsLoading { get; set; }

        public int Top
        {
            get { return Region.Top + RowShift; }
        }

        public int Left
        {
            get { return Region.Left + ColShift; }
        }

        public int Bottom
        {
            get { return Region.Bottom + RowShift + (RecDir == 1 ? (RecCount - 1) * RecSpan : 0); }
        }

        public int Right
        {
            get { return Region.Right + ColShift + (RecDir == 2 ? (RecCount - 1) * RecSpan : 0); }
        }

        /// <summary>
        /// Rows (or columns) added to the grid to show the records beyond the first.
        /// </summary>
        public int ExtraCount
        {
            get { return RecDir == 1 || RecDir == 2 ? (RecCount - 1) * RecSpan : 0; }
        }

        /// <summary>
        /// The shown records of a floating region in grid order; deleted records are not shown.
        /// </summary>
        public List<FormDataFloadRegionData> Records
        {
            get { return _records; }
        }

        public bool Contains(int row, int col)
        {
            return row >= Top && row <= Bottom && col >= Left && col <= Right;
        }
    }
}
