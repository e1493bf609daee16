namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// The provider of a model that sends its data to its client script: the value the server
    /// keeps with the model between requests (Tag), the script the client runs after the request
    /// (EvalScript, e.g. a WebDataSet.Reload) and the index of the first item the client asks for
    /// (Index; the client pages through long data).
    /// </summary>
    public interface IResultScriptModelProvider
    {
        object Tag { get; set; }

        string EvalScript { get; set; }

        int Index { get; set; }
    }
}
