/*
 * Declares one lookup that returns display text for an enum key and title.
 */
namespace CaltaFen.ROL.Export.EnumConfig
{
    interface IEnumShowContent
    {
        string GetContent(string enumKey, string enumTitle);
    }
}
