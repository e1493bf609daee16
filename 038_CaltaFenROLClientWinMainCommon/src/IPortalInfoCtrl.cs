/*
 * Declares the contract for a portal info list control with a caption, item list and MaxListCount
 * setting, plus an item-click delegate.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Client.WinMain.Common
{
    public interface IPortalInfoCtrl
    {
        string Caption { get; set; }

        List<PortalInfoItem> InfoList { get; set; }

        int MaxListCount { get; set; }



    }
    public delegate void InfoItemClickedHandler(object sender, PortalInfoItem item);
}
