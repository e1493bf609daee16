namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The model interface of a web menu: the client model of a WebMenuControl is named after it
    /// ("IWebMenu" + "Model").
    /// </summary>
    public interface IWebMenu
    {
    }
}
