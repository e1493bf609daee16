/*
 * Message carrying one layout scheme id, set by its constructor.
 */
namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
    public class LayoutSchemeSelectedMsg
    {
        public int LayoutSchemeId { get; set; }

        public LayoutSchemeSelectedMsg(int layoutSchemeId)
        {
            LayoutSchemeId = layoutSchemeId;
        }
    }
}
