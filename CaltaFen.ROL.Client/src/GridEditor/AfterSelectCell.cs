namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// Raised by the grid editor after the current cell changed.
    /// </summary>
    public delegate void AfterSelectCell(object sender, SelectCellEventArg e);
}
