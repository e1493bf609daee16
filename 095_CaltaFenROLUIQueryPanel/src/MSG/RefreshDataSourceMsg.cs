/*
 * Carries a single block id, set by the constructor and settable later.
 */
namespace CaltaFen.ROL.UI.QueryPanel.MSG
{
    public class RefreshDataSourceMsg
    {
        public RefreshDataSourceMsg(int blockId)
        {
            this.BlockId = blockId;
        }

        public int BlockId { get; set; }
    }
}
