/*
 * Holds the link list form's state: the layout window id, the current entries, and the style path
 * and model name used to build the table row markup.
 */
using CaltaFen.ROL.UI.Controls;


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    public class LinkModuleSetFormProvider : WebFromProvider, ILinkModuleSetFormProvider
    {
        public int LayoutSchemeWindowPropertyId { get; set; }

        public LinkModel[] ModuleLinks { get; set; }

        public string ModuleId { get; set; }

        public string stylepath { get; set; }

        public string ModelName { get; set; }
    }
}
