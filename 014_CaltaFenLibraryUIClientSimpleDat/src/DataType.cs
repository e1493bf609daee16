/*
 * Enumerates column data kinds with fixed values 0 through 5, as used by ColStyle.Type.
 */
namespace CaltaFen.Library.UIClient.SimpleDataGridControl
{
    public enum DataType
    {
        dt_String = 0,
        /// <summary>
        /// Contains number characters
        /// </summary>
        dt_Number = 1,
        dt_Bool = 2,
        dt_Date = 3,
        dt_Image = 4,
        dt_CheckBox = 5
    }

}
