namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Where a title stands against the table: the Up and Top alignments (up to
    /// qta_TableTop_Left) are head titles, the Down and Bottom ones tail titles.
    /// </summary>
    public static class QueryTitleLayoutType
    {
        /// <summary>
        /// The last alignment of a head title.
        /// </summary>
        public const QueryTitleAlign HeadRange = QueryTitleAlign.qta_TableTop_Left;
    }
}
