namespace JQGridViewControl
{
    /// <summary>
    /// The page settings of a print job, as IPrintInfo.PageInfo returns them.
    /// </summary>
    public interface PageInfo
    {
    }
}
