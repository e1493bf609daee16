/*
 * Holds the save-as dialog's state: the source scheme's id and definition, and the title being
 * entered. It also carries the CloseWindow and AlertMsg outputs that LayoutSchemeSaveAsModel sets
 * after a save attempt.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    public class LayoutSchemeSaveAsProvider : WebFromProvider, ILayoutSchemeSaveAsProvider
    {
        public string schemetitle
        {
            get;
            set;
        }
        public int LayoutSchemeId { get; set; }

        public CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme CurrentSchemeDefine { get; set; }


        public string CloseWindow
        {
            get;
            set;
        }

        public string AlertMsg
        {
            get;
            set;
        }
    }


}
