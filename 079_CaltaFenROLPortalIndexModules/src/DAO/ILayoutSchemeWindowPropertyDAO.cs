/*
 * Declares storage operations for layout scheme window properties, matching the scheme property
 * contract and adding a query that returns the list of window properties belonging to one layout
 * scheme id.
 */
using System.Collections.Generic;

using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    public interface ILayoutSchemeWindowPropertyDAO
    {
        int InsertLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty);
		
        void UpdateLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty);
		
        void DeleteLayoutSchemeWindowProperty(int layoutSchemeWindowPropertyId);
		
        LayoutSchemeWindowProperty GetLayoutSchemeWindowProperty(int layoutSchemeWindowPropertyid);
		
        List<LayoutSchemeWindowProperty> GetLayoutSchemeWindowPropertyByLayoutSchemeId(int layoutSchemeId);
    }
}
