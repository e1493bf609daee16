/*
 * Holds the link configuration popup's state: form fields, the 1-based CurrentModule position, and
 * the output flags ConfigPage, AlertMsg, ConfirmMsg and CloseWindow.
 */
using CaltaFen.ROL.UI.Controls;


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    public class LinkModuleConfigProvider : WebFromProvider, ILinkModuleConfigProvider
    {
        public string[] TabChnaged { get; set; }

        public string LinkUrl { get; set; }

        public string LinkName { get; set; }

        public string LinkDesc { get; set; }

        public string GetSelectedTab { get; set; }

        public string AlertMsg { get; set; }

        public string ConfirmMsg { get; set; }

        public bool IsUseDefaultImg { get; set; }

        /// <summary>
        /// An empty value selects add mode; otherwise it is a 1-based index into the session
        /// "LinkModules" list.
        /// </summary>
        public string CurrentModule { get; set; }

        public string ConfigPage { get; set; }

        public string CloseWindow { get; set; }
    }
}
