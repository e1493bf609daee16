/*
 * Horizontal alignment choices; ha_Default, value 0, is the one ColStyle's three-argument
 * constructor uses.
 */
namespace CaltaFen.Library.UIClient.SimpleDataGridControl
{
    public enum HorizAlign : int
    {
        ha_Default = 0,
        ha_Left = 1,
        /// <summary>
        /// Middle Alignment
        /// </summary>
        ha_Center = 2 ,
        ha_Right = 3 
    }
}
