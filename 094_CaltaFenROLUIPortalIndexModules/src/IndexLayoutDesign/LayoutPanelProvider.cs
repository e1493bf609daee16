/*
 * Carries a layout panel's state as plain properties: the scheme id, style URL and HTML, the
 * current scheme's windows, the selected and new windows, a command result and a base path.
 */
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    public class LayoutPanelProvider : WebPanelContainerProvider, ILayoutPanelProvider
    {
        public int LayoutSchemeId { get; set; }
        public string LayoutSchemeStyleUrl { get; set; }
        public string LayoutSchemeHtml { get; set; }

        /// <summary>
        /// Window settings for the current scheme; the property has no initializer, so it stays
        /// null until it is assigned.
        /// </summary>
        public LayoutSchemeWindowProperty[] CurrentSchemeWindow
        {
            get; set;
        }
        //当前的方案是否已经加载
        public bool LoadLayoutScheme
        {
            get; set;
        }

        public LayoutSchemeWindowProperty WindowSelected { get; set; }

        public LayoutSchemeWindowProperty NewSchemeWindow { get; set; }

        public Common.CommandResult ReturnResult { get; set; }

        public string BasePath { get; set; }
    }
}
