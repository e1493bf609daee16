namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Values are powers of two so they could be combined as flags, but the enum carries no Flags
    /// attribute.
    /// </summary>
    public enum QueryPictureType : byte
    {
        /// <summary>
        /// qpt_Bmp
        /// </summary>
        qpt_Bmp=1,
        /// <summary>
        ///  qpt_Jpg
        /// </summary>
        qpt_Jpg=2,
        /// <summary>
        /// qpt_Gif
        /// </summary>
        qpt_Gif=4,
    }
}
