namespace JQGridViewControl
{
    /// <summary>
    /// One title of the grid, as IGridTitles.Add returns it.
    /// </summary>
    public interface GridTitle
    {
    }
}
