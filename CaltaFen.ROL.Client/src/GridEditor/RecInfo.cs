namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// The grid editor's answer for one cell (see IRecInfo).
    /// </summary>
    internal class RecInfo : IRecInfo
    {
        public string RegionId { get; set; }

        public bool IsFixed { get; set; }

        public bool IsLoading { get; set; }

        public object RegionData { get; set; }

        public int LinkCol { get; set; }

        public int LinkRow { get; set; }

        /// <summary>
        /// Index of the record in the region's shown records (0 for fixed regions).
        /// </summary>
        public int RecIndex { get; set; }
    }
}
