namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// Raised by the grid editor after the form layout was set into the grid and before the data
    /// is written into it.
    /// </summary>
    public delegate void AfterLoadFormStyle(object sender);
}
