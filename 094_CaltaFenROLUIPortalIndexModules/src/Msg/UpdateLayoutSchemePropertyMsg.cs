/*
 * Message wrapping one LayoutSchemeProperty, which the constructor stores in Property.
 */
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
    public class UpdateLayoutSchemePropertyMsg
    {
        public LayoutSchemeProperty Property { get; set; }

        public UpdateLayoutSchemePropertyMsg(LayoutSchemeProperty layoutSchemeProperty)
        {
            Property = layoutSchemeProperty;
        }
    }
}
