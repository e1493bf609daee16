/*
 * Two-member user classification whose values start at 1, so the default value 0 matches neither
 * member.
 */
namespace CaltaFen.ROL.Authority.Actors
{
    public enum UserType
    {
        InnerUser = 1,
        OutterUser = 2,
    }
}
