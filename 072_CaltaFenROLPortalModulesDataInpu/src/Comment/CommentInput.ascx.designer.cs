namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    public partial class CommentInput
    {
        /// <summary>
        /// ToolSelect 控件。
        /// </summary>
        protected global::CaltaFen.ROL.UI.Controls.View.WebToolbarControl ToolSelect;
    }
}
