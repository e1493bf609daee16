/*
 * Toolbar addressed by integer item id. AddItem and AddDropDownItem return an int id, the other
 * members take an item id, and OnItemClick hands an id to ToolBarItemClick handlers.
 */
using System;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public delegate void ToolBarItemClick(int itemId);

    public interface IPFSToolBar : IPFSUIModel
    {
        int AddItem(String caption, String icon, string sortControl, bool infoTextOnly, bool hasSeperator);

        int AddDropDownItem(int itemId, String caption, String icon, string sortControl);

        void RemoveItem(int itemId);

        void UpdateItem(int itemId, String caption, Boolean enable, Boolean visible);

        PriorityEvent<ToolBarItemClick> OnItemClick { get; }
    }
}
