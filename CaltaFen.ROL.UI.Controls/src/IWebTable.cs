namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Marks the model of a web table; WebTableControl starts it on the client under the name of
    /// this interface followed by "Model".
    /// </summary>
    public interface IWebTable
    {
    }
}
