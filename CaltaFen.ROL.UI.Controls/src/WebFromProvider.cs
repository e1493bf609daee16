namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the providers of web forms: holds the command the form's client sent (CommandName)
    /// and its argument (CommandArgs), which the form's Command reads.
    /// </summary>
    public class WebFromProvider : IWebFormProvider
    {
        public string CommandName { get; set; }

        public string CommandArgs { get; set; }
    }
}
