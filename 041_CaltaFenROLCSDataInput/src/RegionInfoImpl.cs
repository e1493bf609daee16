using CaltaFen.ROL.Client.GridEditor;

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// Mutable region description filled in by FormGridEditor.GetRegionInfos: cell bounds, the
    /// floating flag, record direction and span, minimum record count and title.
    /// </summary>
    class RegionInfoImpl : IRegionInfo
    {
        #region IRegionInfo 成员

        public int Left { get; set; }

        public int Right { get; set; }

        public int Top { get; set; }

        public int Bottom { get; set; }

        public int CardInputFormID { get; set; }

        public bool IsFloat { get; set; }

        public int RecDir { get; set; }

        public string Id { get; set; }

        public string Title { get; set; }

        public int RecSpan { get; set; }

        public int RecLeastCount { get; set; }

        /// <summary>
        /// Only this class can set PageSize, and nothing here assigns it, so it stays 0.
        /// </summary>
        public int PageSize { get; private set; }

        public int FormId { get; set; }

        #endregion
    }
}
