using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web toolbar: its buttons (Items); per button name, whether it is visible
    /// and enabled (ItemStates, element 0 the visibility, element 1 whether it can be clicked) and
    /// the value it shows or keeps (ItemDatas); and the name of the button the client clicked
    /// (ClickedItem); a message for the user (AlertMessage).
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebToolbarProvider))]
    public interface IWebToolbarProvider
    {
        ToolItem[] Items { get; set; }

        Dictionary<string, bool[]> ItemStates { get; set; }

        Dictionary<string, object> ItemDatas { get; set; }

        string ClickedItem { get; set; }

        /// <summary>The command the toolbar's client sends, other than a button click.</summary>
        string CommandName { get; set; }

        string AlertMessage { get; set; }
    }
}
