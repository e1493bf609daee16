namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    /// <summary>
    /// The printer model of the client's query forms (ModelNQueryFormPrint); its actions are run
    /// through IPrinter.
    /// </summary>
    public interface CSIFormPrinter
    {
    }
}
