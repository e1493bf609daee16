/*
 * Byte-sized enum that tells a plain field from a custom field.
 */
namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    public enum QuerySelectFieldType : byte
    {
        Field = 0,
        CustomField = 1
    }
}
