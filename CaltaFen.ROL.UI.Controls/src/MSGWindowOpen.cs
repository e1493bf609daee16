using System;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The message a model sends to open a window over the page: the domain that carries it adds
    /// the script that hands Window to the page's window manager ($.ui.window, which also closes
    /// windows by name).
    /// </summary>
    [Serializable]
    public class MSGWindowOpen
    {
        public static string MsgTypeStr = typeof(MSGWindowOpen).FullName;

        public MSGWindowOpen(WebWindowDefine window)
        {
            Window = window;
        }

        public WebWindowDefine Window { get; private set; }

        /// <summary>
        /// The client script that opens the window.
        /// </summary>
        public string ToScript()
        {
            return "$.ui.window.open(" + new JavaScriptSerializer().Serialize(Window) + ");";
        }
    }
}
