/*
 * Supplies one level of caliber-group tree nodes to a tree control on each call. With no ParentId
 * it yields two fixed top nodes: an "all" leaf keyed "-1" and an expandable root keyed "0".
 * Otherwise ParentId is read as a numeric group id, and its child groups are fetched through the
 * auth query controller and turned into folder nodes keyed by their ID. Every call ends with
 * DataItem.ON_SUCCESS after the items.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.Query.DataAccess.Cache;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using Portal;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.UI.QueryPanel.Base
{
    /// <summary>
    /// 口径分组数据集
    /// </summary>
    [Model]
    public class CaliberGroupDS:TreeDataSet
    {
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            if (string.IsNullOrEmpty(this.ParentId))
            {
                var root = new TreeItem();
                root.Key = "-1";
                root.HasChildren = false;
                root.Title = "所有结点";
                root.ImgClassName = "entitymanage_treeitem_folder";
                root.ToolTip = "所有结点";
                yield return root;
                
                var groupRoot = new TreeItem();
                groupRoot.Key = "0";
                groupRoot.HasChildren = true;
                groupRoot.Title = "根结点";
                groupRoot.ImgClassName = "entitymanage_treeitem_folder";
                groupRoot.ToolTip = "根结点";
                yield return groupRoot;
            }
            else
            {
                var c = QueryCacheFactory.GetAuthQueryController(this.Context);
                // int.Parse throws FormatException for a non-numeric ParentId; every key emitted
                // here ("0" and the group IDs) is numeric.
                var groups = c.QueryCaliberGroupsByParentId(int.Parse(this.ParentId));
                foreach (var group in groups)
                {
                    var groupTreeItem = new TreeItem();
                    groupTreeItem.Key = group.ID.ToString();
                    // Each group is marked expandable without checking whether it has children, so
                    // an empty group expands to no items.
                    groupTreeItem.HasChildren = true;
                    groupTreeItem.Title = group.Title;
                    groupTreeItem.ImgClassName = "entitymanage_treeitem_folder";
                    groupTreeItem.ToolTip = group.Title;
                    yield return groupTreeItem;

                }
            }
            // Yielded after the nodes in both branches, so even an empty result still ends with
            // the success marker.
            yield return DataItem.ON_SUCCESS;
        }
    }
}
