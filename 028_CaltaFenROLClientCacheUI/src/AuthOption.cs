/*
 * Lists four access modes: read only, write only, read or write, and none.
 */
namespace CaltaFen.ROL.Client.Cache.UI
{
    public enum AuthOption
    {
        OnlyRead,
        OnlyWrite,
        ReadOrWrite,
        None
    }
}
