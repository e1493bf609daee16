namespace JQGridViewControl
{
    /// <summary>
    /// The object through which the 4js events of IJQGridViewEvents hand their results back to the
    /// grid, in place of by-reference parameters.
    /// </summary>
    public interface TCallBackDataObject
    {
    }
}
