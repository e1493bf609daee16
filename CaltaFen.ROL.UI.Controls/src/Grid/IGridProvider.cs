using System;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// The provider of a web grid form: the form's style (FormStyle), its data (FormData, posted
    /// back by the client on "save"), the result of the last command (CommandResult), a message
    /// for the user (AlertMessage), and any of its values by name.
    /// </summary>
    [ModelProvider(typeof(GridProvider))]
    public interface IGridProvider : IWebFormProvider
    {
        string FormStyle { get; set; }

        object FormData { get; set; }

        object CommandResult { get; set; }

        string AlertMessage { get; set; }

        object this[string name] { get; set; }
    }
}
