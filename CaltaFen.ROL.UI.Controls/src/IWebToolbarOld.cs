using CaltaFen.ROL.UI.Controls.Actions;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The model interface of a web toolbar: the client model of a WebToolbarControl is named
    /// after it ("IWebToolbarOld" + "Model"); a click of a button reaches the model's Click.
    /// </summary>
    public interface IWebToolbarOld : IClick
    {
    }
}
