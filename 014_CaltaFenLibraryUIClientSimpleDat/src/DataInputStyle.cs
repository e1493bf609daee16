/*
 * Lists the three input control kinds a grid entry can use.
 */
namespace CaltaFen.Library.UIClient.SimpleDataGridControl
{
    public enum DataInputStyle
    {
        TextBox,
        ComboBox,
        CheckBox
    }
}
