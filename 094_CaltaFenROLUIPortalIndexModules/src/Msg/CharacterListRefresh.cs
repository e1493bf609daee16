/*
 * Message type with no data, so a receiver can only react to its type.
 */
namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
    public class CharacterListRefresh
    {
        public CharacterListRefresh() { }
    }
}
