/*
 * Shared constants: block editor kinds "grid", "chart" and "text", a default block size of 700 by
 * 500, and the default studio name.
 */
namespace CaltaFen.ROL.UI.QueryPanel.Base
{
    public class QueryConsts
    {
        public const string BlockEditor_Grid = "grid";
        public const string BlockEditor_Chart = "chart";
        public const string BlockEditor_Text = "text";
        public const int BlockDefaultWidth = 700;
        public const int BlockDefaultHeight = 500;

        public const string DefaultStudioName = "Query";      
    }
}
