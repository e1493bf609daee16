/*
 * Choice for an org delete between SelectedOnly, which is 0 and so the enum's default, and
 * WithChildren.
 */
namespace CaltaFen.ROL.Authority
{
    public enum OrgDeleteMode
    {
        SelectedOnly = 0,
        WithChildren = 1
    }
}
