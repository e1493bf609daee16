/*
 * Tabbed information panel. A tab is registered by code, caption and icon, filled with HTML or a
 * UserControl, appended to, hidden, activated or unregistered. Activation, leave and close are
 * reported through InfoTabNotify, which carries the tab code.
 */
using System;
using CaltaFen.Nep;
using System.Web.UI;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public delegate void InfoTabNotify(String tabCode);

    public interface IInformationViewer : IPFSUIModel
    {
        /// <summary>
        /// Returns a bool rather than throwing, so callers can check whether the tab was
        /// registered.
        /// </summary>
        bool RegisterTab(String tabCode, String tabCaption, String tabIcon);

        void UnregisterTab(String tabCode);

        void ShowTab(String tabCode, String contextHtml);

        void AppendMessage(String tabCode, String contextHtml);

        void ShowTab(String tabCode, UserControl contextControl);

        void HideTab(String tabCode);

        void ActivateTab(String tabCode);

        PriorityEvent<InfoTabNotify> OnTabActive { get; }

        PriorityEvent<InfoTabNotify> OnTabLeave { get; }

        PriorityEvent<InfoTabNotify> OnTabClose { get; }
    }
}
