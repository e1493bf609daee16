namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// The kind of page a shared query template is listed for. Each member stands for the
    /// template FunType it lists (GroupAndModalDS maps FunType 3, 4 and 5 to Xls, Bi and XlsWeb
    /// and every other FunType to Web).
    /// </summary>
    public enum QueryShareType
    {
        Web = 0, // value chosen here: the plain query FunType 0 stands for the other FunTypes
        Xls = 3,
        Bi = 4,
        XlsWeb = 5,
    }
}
