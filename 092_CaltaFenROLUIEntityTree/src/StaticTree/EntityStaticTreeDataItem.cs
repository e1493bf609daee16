/*
 * Adapts a data row to a static tree item: Code is read from the row's entity key data and Title
 * from its caption.
 */
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.UI.EntityTree.StaticTree
{
    public class EntityStaticTreeDataItem : StaticTreeDataItem
    {
        private IDataRow _row;
        public EntityStaticTreeDataItem(IDataRow row)
        {
            _row = row;
        }

        public override string Code
        {
            get { return _row.EntityKeyData; }
            // Assignments are discarded, so Code and Title always reflect the wrapped row.
            set { }
        }

        public override string Title
        {
            get { return _row.RowCaption; }
            set { }
        }
    }
}
