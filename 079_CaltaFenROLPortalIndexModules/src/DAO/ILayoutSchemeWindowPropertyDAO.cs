using System.Collections.Generic;

using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    /// <summary>
    /// Storage contract for the window properties that belong to layout schemes.
    /// </summary>
    public interface ILayoutSchemeWindowPropertyDAO
    {
        int InsertLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty);
		
        void UpdateLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty);
		
        void DeleteLayoutSchemeWindowProperty(int layoutSchemeWindowPropertyId);
		
        LayoutSchemeWindowProperty GetLayoutSchemeWindowProperty(int layoutSchemeWindowPropertyid);
		
        /// <summary>
        /// The parameter is named as a window property ID, but the method filters by layout scheme
        /// ID, so pass the scheme's ID.
        /// </summary>
        List<LayoutSchemeWindowProperty> GetLayoutSchemeWindowPropertyByLayoutSchemeId(int layoutSchemeWindowPropertyId);
    }
}
