/*
 * Converts between two tree node item types with the same fields, one from the entity tree and one
 * from the tree control, by passing each field to the other type's constructor. A null item
 * converts to null. GetEntityDataByNew builds an EntityData from an entity-tree item's keys,
 * parent path and child count.
 */
using CaltaFen.ROL.UI.EntityTree.New;
using ControlTreeNodeDataItem = CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem;

namespace CaltaFen.CommonControl
{
    /// <summary>
    /// 实体树数据(CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem)与树控件节点数据
    /// (CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)之间的转换
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// 实体树数据转为树控件的节点数据；Tag 随之带过去
        /// </summary>
        public static ControlTreeNodeDataItem TreeNodeDataItemConvertToControl(TreeNodeDataItem item)
        {
            if (item == null)
            {
                return null;
            }
            // The server flag is set after construction; mind the two spellings, IsMsdSever on the
            // entity-tree item and IsMsdServer on the control item.
            return new ControlTreeNodeDataItem(item.EntityCss, item.EntityKeyData, item.ParentsEntityKeyDataPath,
                item.RowCaption, item.NodesCount, item.Level, item.State, item.Tag) { IsMsdServer = item.IsMsdSever };
        }

        /// <summary>
        /// 树控件的节点数据转回实体树数据；Tag 为 EntityData 时行主键由它得到
        /// </summary>
        public static TreeNodeDataItem ControlConvertToTreeNodeDataItem(ControlTreeNodeDataItem item)
        {
            if (item == null)
            {
                return null;
            }
            return new TreeNodeDataItem(item.EntityCss, item.EntityKeyData, item.ParentsEntityKeyDataPath,
                item.RowCaption, item.NodesCount, item.Level, item.State, item.Tag) { IsMsdSever = item.IsMsdServer };
        }

        /// <summary>
        /// 由实体树数据生成它的实体数据（实体主键、行主键、上级路径、下级数）
        /// </summary>
        public static EntityData GetEntityDataByNew(TreeNodeDataItem item)
        {
            // There is no null check here: a null item throws NullReferenceException when its
            // fields are read.
            EntityData data = new EntityData();
            data.EntityId = item.EntityKeyData;
            data.RowKeyData = item.RowKeyData;
            data.TreePath = item.ParentsEntityKeyDataPath;
            data.ChildrenCount = item.NodesCount;
            return data;
        }
    }
}
