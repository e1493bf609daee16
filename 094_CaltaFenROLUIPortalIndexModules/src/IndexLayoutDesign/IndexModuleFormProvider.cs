/*
 * Holds the scheme list form's state: the currently tracked scheme id and the result of the last
 * command.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    public class IndexModuleFormProvider : WebFromProvider, IIndexModuleFormProvider
    {
        public int LayoutSchemeId { get; set; }

        public CommandResult OpResult { get; set; }
    }
}
