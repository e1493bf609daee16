/*
 * Defines a portal shortcut entry identified by Key, with caption, description, default and
 * focused images given as URL plus image, a Tag and a click handler.
 */
using System;
using System.Drawing;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.WinMain.Common.Portal
{
    public interface IShortCutItem
    {
        string Key { get; set; }
        string Caption { get; set; }

        string Description { get; set; }

        void SetFocusedImg(string url, Image map);

        void SetDefaultImg(string url, Image map);

        void RefreshImg();

        object Tag { get; set; }

        EventHandler<ParamsEventArgs> OnClicked { get; set; }
    }
}
