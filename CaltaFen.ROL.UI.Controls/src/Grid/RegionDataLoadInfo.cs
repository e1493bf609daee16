using System;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// One page of a floating region that is loaded in the background: which region and form,
    /// the page index counted in pages of NewPageSize records, where the loading starts
    /// (PageStart, RecRemain records of the first page being shown already) and whether the page
    /// has been loaded.
    /// </summary>
    [Serializable]
    public class RegionDataLoadInfo
    {
        private readonly int _newPageSize;

        public RegionDataLoadInfo(int newPageSize)
        {
            _newPageSize = newPageSize;
        }

        /// <summary>
        /// Records per page of the background load.
        /// </summary>
        public int NewPageSize
        {
            get { return _newPageSize; }
        }

        public int FormId { get; set; }

        public int RegionId { get; set; }

        public int CurPageIdx { get; set; }

        public int PageStart { get; set; }

        public int RecRemain { get; set; }

        public int PageCount { get; set; }

        public bool PagesLoaded { get; set; }
    }
}
