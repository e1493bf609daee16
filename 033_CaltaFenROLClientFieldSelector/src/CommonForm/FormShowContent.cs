/*
 * Enum choosing whether code, title, or both are shown.
 */
namespace CaltaFen.ROL.Client.FieldSelector.CommonForm
{
    public enum FormShowContent
    {
        fsc_Code,
        fsc_Title,
        fsc_CodeAndTitle
    }
}
