namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
}
