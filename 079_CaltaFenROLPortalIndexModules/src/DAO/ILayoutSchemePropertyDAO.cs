/*
 * Declares create, update, delete and by-id lookup for a single layout scheme property; insert
 * returns an int while update and delete return nothing.
 */
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    public interface ILayoutSchemePropertyDAO
    {
        int InsertLayoutSchemeProperty(LayoutSchemeProperty layoutSchemeProperty);
		
        void UpdateLayoutSchemeProperty(LayoutSchemeProperty layoutSchemeProperty);
		
        void DeleteLayoutSchemeProperty(int layoutSchemePropertyId);
		
        LayoutSchemeProperty GetLayoutSchemeProperty(int layoutSchemePropertyId);
    }
}
