/*
 * Minimal block model contract with two refresh operations, one for the block and one for related
 * blocks.
 */
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.QueryPanel.Block
{
    public interface IQueryBlockModelBase
    {
        void Refresh();
        void RefreshRelating();
    }
}
