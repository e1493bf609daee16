namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web form: the command its client sends (CommandName) and the command's
    /// argument (CommandArgs), read by the form's Command.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebFromProvider))]
    public interface IWebFormProvider
    {
        string CommandName { get; }

        string CommandArgs { get; }
    }
}
