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
        /// Png: the value QueryBlockItem uses.
        /// </summary>
        Png = 4,
        /// <summary>
        /// Short title: the value QueryBlock uses.
        /// </summary>
        ShortTitle = 8,
    }
}
