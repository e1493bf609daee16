/*
 * Holds one title bar button: its command name, tooltip, and normal, hover and gray CSS classes.
 */
namespace CaltaFen.ROL.UI.QueryPanel.Workspace
{
    public class TitleButtonDefine
    {
        public string NormalCssClass { get; set; }
        public string GrayCssClass { get; set; }
        public string HoverCssClass { get; set; }
        public string CommandName { get; set; }
        public string ToolTip { get; set; }
    }
}
