using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// A window the web client opens over the page: its name, title, the page it shows (Url, with
    /// UrlParams added to the query), size in pixels (0 leaves the client's default), the buttons
    /// at its foot (e.g. "close"), and whether it is modal, resizable, draggable, closed by the
    /// Escape key, stretched to the page's full height or width, or shown full screen.
    /// </summary>
    [Serializable]
    public class WebWindowDefine
    {
        public WebWindowDefine()
        {
        }

        /// <summary>模态窗口</summary>
        public WebWindowDefine(string title, string url)
            : this(title, url, true)
        {
        }

        public WebWindowDefine(string title, string url, bool modal)
        {
            Title = title;
            Url = url;
            Modal = modal;
        }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        public Dictionary<string, object> UrlParams { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public string Buttons { get; set; }

        public bool Modal { get; set; }

        public bool Resizable { get; set; }

        public bool Draggable { get; set; }

        public bool CloseOnEscape { get; set; }

        public bool MaxHeight { get; set; }

        public bool MaxWidth { get; set; }

        public bool FullScreen { get; set; }
    }
}
