/*
 * Wraps one QueryBlockItem, which stays null until it is set.
 */
namespace CaltaFen.ROL.UI.QueryPanel.MSG
{
    using CaltaFen.ROL.UI.QueryPanel.Common;

    public class UpdateQueryBlockMsg
    {
        public QueryBlockItem BlockItem { get; set; }
    }
}
