/*
 * Delegate type that takes an int form id and returns one string.
 */
namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    public delegate string GetReportDataFromForm(int formid);
}
