namespace CaltaFen.ROL.Query
{
    using System;

    /// <summary>
    /// With [Flags], Description (3) equals Code | Title, so HasFlag(Code) or HasFlag(Title) also
    /// matches Description.
    /// </summary>
    [Flags]
    public enum FieldTitleShowType
    {
        Code = 1,
        Title = 2,
        Description = 3,
        /// <summary>
        /// png (QueryBlockItem)
        /// </summary>
        Png = 4,
        /// <summary>
        /// short title (QueryBlock)
        /// </summary>
        ShortTitle = 8,
    }
}
