/*
 * Two-state flag whose default value 0 is Flitrate, not NoFlitrate.
 */
namespace CaltaFen.ROL.Authority
{
    public enum UserFlitrateState
    {
        Flitrate = 0,
        NoFlitrate = 1
    }
}
