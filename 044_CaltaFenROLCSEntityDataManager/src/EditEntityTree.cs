/*
 * An editable entity tree control built on EntityTree. Each insert, update or delete is first sent
 * to the entity cache through IEntityCacheUpdate. The visible TreeView is then patched so it
 * matches the cache, without rebuilding the whole tree. The edit methods work on the tree's
 * selected node, so the caller must select the node being edited before calling them. GetTreeNode
 * builds every new node from a cache item, so tree and cache stay in step.
 */
using CaltaFen.CommonControl;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.CS.Cache.EntityCache;
using CaltaFen.ROL.UI.EntityTree.New;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TreeNodeDataItem = CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem;

namespace CaltaFen.ROL.CS.EntityDataManager
{
    public class EditEntityTree : EntityTree
    {
        /// <summary>
        /// Container created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private IContainer components;

        #region 属性

        /// <summary>
        /// 编辑实体树控件     
        /// </summary>
        private TreeControlBase EditTreeControlBase
        {
            // These properties hold no state of their own; they pass through to the tree control
            // in the base class's UserTreeMember.
            get { return UserTreeMember.TreeControlBase; }
        }

        /// <summary>
        /// 实体树
        /// </summary>
        private System.Windows.Forms.TreeView EditTreeView
        {
            get { return UserTreeMember.TreeView; }
        }

        /// <summary>
        /// 获取实体树所有实体节点
        /// </summary>
        Dictionary<string, TreeNode> DicEntityNodes { get { return UserTreeMember.TreeControlBase.EntityTreeNodes; } }

        /// <summary>
        /// 是否显示根节点
        /// </summary>
        public bool HasRoot
        {
            // Write-only; both Init overloads set it before base.Init builds the tree.
            set { UserTreeMember.TreeControlBase.HasRoot = value; }
        }

        #endregion

        #region 构造方法

        public EditEntityTree()
        {
            InitializeComponent();
            // The refresh and view-change buttons are hidden because this tree is kept current by
            // the edit methods below.
            BtnRefreshVisible = false;
            BtnEntityViewChangeVisible = false;
        }


        #endregion

        #region 公开方法

        /// <summary>
        /// 初始化实体树。
        /// </summary>
        public void Init()
        {
            HasRoot = true;
            base.Init(TaskIdMember, PeriodIdMember, AreaCodeMember);
        }
        /// <summary>
        /// Same as Init(), but the caller chooses whether the root node is shown.
        /// </summary>
        public void Init(bool show)
        {
            HasRoot = show;
            base.Init(TaskIdMember, PeriodIdMember, AreaCodeMember);
        }

        //插入
        public void InsertChildNode(string entityKey, string rowCaption, string entityCss, string parentKey)
        {
            TreeNode node = EditTreeView.SelectedNode;
            //实体树根目录,插入
            if (string.IsNullOrEmpty(parentKey))
            {
                TreeNodeDataItem nodeDataItem = ((IEntityCacheUpdate)CacheMgr.EntityCache).InserChildItem(parentKey, rowCaption, entityKey, entityCss);
                TreeNode treenode = GetTreeNode(nodeDataItem);
                EditTreeView.Nodes[0].Nodes.Add(treenode);
                return;
            }
            // 选中的节点与父节点不相同,插入
            if (!node.Name.Equals(parentKey))
            {
                // 查找父节点对应的树节点
                TreeNode parentNode = null;
                // DicEntityNodes only holds nodes that are already loaded, so a parent that is
                // still collapsed is not found here.
                DicEntityNodes.TryGetValue(parentKey, out parentNode);
                if (parentNode == null)
                {
                    // The parent is not loaded, so no node is added by hand: expanding the path to
                    // the new key loads it, with the new child, from the updated cache.
                    TreeNodeDataItem dataItem = ((IEntityCacheUpdate)CacheMgr.EntityCache).InserChildItem(parentKey, rowCaption, entityKey, entityCss);
                    //展开父节点树，为增加的节点重新加载树    
                    EditTreeControlBase.ExpandByNodePath(dataItem.EntityKeyData);
                }
                else
                {
                    TreeNodeDataItem dataItem = ((IEntityCacheUpdate)CacheMgr.EntityCache).InserChildItem(parentKey, rowCaption, entityKey, entityCss);
                    CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem parentItem = (CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)parentNode.Tag;
                    EntityData parentDataItem = (EntityData)parentItem.Tag;
                    // Both the control item's NodesCount and the EntityData ChildrenCount go up by
                    // one, so the parent's counts match its new child.
                    parentItem.NodesCount += 1;
                    parentDataItem.ChildrenCount += 1;
                    TreeNode treeNode = GetTreeNode(dataItem);
                    parentNode.Nodes.Add(treeNode);
                }
                return;
            }
            // The selected node is the parent here. An item with no Tag gets EntityData from the
            // Converter before GetTreeNode converts it.
            TreeNodeDataItem nodeitem = ((IEntityCacheUpdate)CacheMgr.EntityCache).InserChildItem(parentKey, rowCaption, entityKey, entityCss);
            if (nodeitem.Tag==null)
            {
                nodeitem.Tag = Converter.GetEntityDataByNew(nodeitem);
            }
            TreeNode tn = GetTreeNode(nodeitem);
            // Unlike the branch above, only NodesCount is raised here.
            CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem parentitem = (CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)node.Tag;
            parentitem.NodesCount += 1;
            node.Nodes.Add(tn);
        }


        /// <summary>
        /// 获取节点
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        TreeNode GetTreeNode(TreeNodeDataItem item)
        {
            TreeNode treenode = new TreeNode();

            // Name holds the entity key, which is the key that node lookups such as DicEntityNodes
            // and node.Name comparisons use.
            treenode.Name = item.EntityKeyData;//节点名称
            treenode.Text = item.RowCaption;//节点显示文本

            treenode.ImageKey = treenode.SelectedImageKey = item.EntityCss;//图标
            treenode.Tag = Converter.TreeNodeDataItemConvertToControl(item); //节点数据
            // Example: caption "A", level 2, no children gives "A\n第2级\n子节点个数：0".
            treenode.ToolTipText = item.RowCaption + "\n第" + item.Level + "级" + "\n子节点个数：" + item.NodesCount;
            return treenode;
        }

        //修改
        public void UpdateChildNode(string oldEntityKey, string newParentEntityKey, string newCaption,
         string newEntityKey, string newBblx)
        {
            // The cache is updated first; the returned item carries the new key, caption, icon and
            // parent path.
            TreeNodeDataItem item = ((IEntityCacheUpdate)CacheMgr.EntityCache).UpdateChildItem(oldEntityKey, newParentEntityKey,
          newCaption, newEntityKey, newBblx);
            TreeNode selectNode = EditTreeView.SelectedNode;
            CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem oldItem = (CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)selectNode.Tag;
            //作副本记录之前信息
            TreeNode copytreenode = (TreeNode)selectNode.Clone();
            copytreenode.Name = newEntityKey;
            copytreenode.Text = newCaption;
            copytreenode.ImageKey = copytreenode.SelectedImageKey = item.EntityCss;
            copytreenode.Tag = Converter.TreeNodeDataItemConvertToControl(item); //节点数据
            copytreenode.ToolTipText = item.RowCaption + "\n第" + item.Level + "级" + "\n子节点个数：" + item.NodesCount;
            //修改的树节点父节点和树节点父节点字符串相等则直接修改
            if (item.ParentsEntityKeyDataPath.SequenceEqual(oldItem.ParentsEntityKeyDataPath))
            {
                EditTreeView.SelectedNode.Name = item.EntityKeyData;
                EditTreeView.SelectedNode.Text = item.RowCaption;
                EditTreeView.SelectedNode.ToolTipText = copytreenode.ToolTipText;
                EditTreeView.SelectedNode.Tag = Converter.TreeNodeDataItemConvertToControl(item); //节点数据
                EditTreeView.SelectedNode.ImageKey = EditTreeView.SelectedNode.SelectedImageKey = item.EntityCss;
                return;
            }
            //修改后的树节点和树节点的父节点不相等则先展开父节点,在做相应操作
            EditTreeControlBase.ExpandByNodePath(item.ParentsEntityKeyDataPath[item.ParentsEntityKeyDataPath.Length - 1]);
            EditTreeView.SelectedNode.Nodes.Add(copytreenode);
            selectNode.Remove();
        }

        //删除
        public void DeleteTreeNode(string entityKey, EntityDeleteType withChild)
        {
            //获取树节点
            TreeNode node = EditTreeView.SelectedNode;
            #region 选中的树节点是根节点时候
            // The root is recognised only when both its name and its caption match. The cache
            // delete runs only after this check has passed.
            if (node.Name.Equals("Root") && node.Text.Equals("根节点"))
            {
                CommonMsgDlg.WarnDlg("请勿删除根节点。");
                return;
            }
            #endregion
            ((IEntityCacheUpdate)CacheMgr.EntityCache).DeleteChildItem(entityKey, withChild);

            #region 当删除模式不携带子节点时
            // Children are kept: expanding first loads them, and clones are moved under the first
            // top-level node because the originals go away with node.Remove.
            if (withChild == EntityDeleteType.NOTIFY_CONFIRM_WITHOUT_CHILD)
            {
                node.Expand();
                foreach (TreeNode item in node.Nodes)
                {
                    this.EditTreeView.Nodes[0].Nodes.Add((TreeNode)item.Clone());
                }
                node.Remove();
                return;
            }
            #endregion
            #region 当删除模式携带子节点时
            // The node is removed together with its whole subtree.
            if (withChild == EntityDeleteType.NOTIFY_CONFIRM_WITH_CHILD)//删除本身和子节点
            {
                node.Remove();
                return;
            }
            #endregion 
            #region 当删除模式为不提示直接删除时
            if (withChild == EntityDeleteType.NOTIFY_CANCLE)
            {
                // The tree is rebuilt from the cache; Init() also sets HasRoot back to true.
                Init();
            }
            #endregion

        }

        /// <summary>
        /// 获取实体节点的路经
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        string GetEntityNodePath(TreeNodeDataItem item)
        {
            // Builds a backslash-separated path: parents ["A","B"] and key "C" give "A\B\C". A
            // null item gives null.
            if (item != null)
            {
                string nodepath = string.Empty;
                for (int i = 0; i < item.ParentsEntityKeyDataPath.Length; i++)
                {
                    nodepath += item.ParentsEntityKeyDataPath[i] + "\\";
                }
                nodepath += item.EntityKeyData;
                return nodepath;
            }
            return null;
        }
        #endregion

        #region 重载，释放、初始化

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only runs when called from Dispose(), not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates the components container and uses font-based scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion 重载
    }
}
