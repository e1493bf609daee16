/*
 * Holds the grouping result as a tree of TreeNodes, each wrapping one CustomTable and its depth.
 * The processor adds the root and sets children level by level. GetResultTable then flattens the
 * tree into one table, and Sort reorders sibling groups by comparing their tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
	internal class TreeNode
	{
		private List<TreeNode> _children;
		private readonly CustomTable _tableData;

		public int NodeLevel { get; private set; }

        public TreeNode(CustomTable groupedTable, int level)
        {
            if (groupedTable == null)
            {
                throw new ArgumentException("数据域不能为空！");
            }
            _tableData = groupedTable;
            NodeLevel = level;
        }

		/// <summary>
		/// A null or empty list leaves _children null, so GetChildren returning null marks a leaf.
		/// </summary>
		internal void AddChildren(IList<TreeNode> childrenList)
		{
			if (childrenList != null && childrenList.Count > 0)
			{
			    _children = childrenList.ToList();
			}
		}

		internal List<TreeNode> GetChildren()
		{
			return _children;
		}

		internal CustomTable GetData()
		{
			return _tableData;
		}
	}

	internal class DataSheetTree
	{
		private TreeNode _root;

		public DataSheetTree()
		{
			_root = null;
		}

		internal void SetChildren(TreeNode node, IList<TreeNode> childrenList)
		{
			if (node == null)
			{
				throw new ArgumentException("不能给空节点添加孩子节点！");
			}
		    node.AddChildren(childrenList.ToList());
		}

        internal void AddRoot(TreeNode node)
        {
            if (node == null)
            {
                throw new ArgumentException("节点为空！");
            }
            _root = node;
        }

		/// <summary>
		/// Walks the tree depth first: for each child it merges the child's formatted table, then
		/// the flattened rows of the child's own subtree, so each group appears right above its
		/// subgroups. The node passed in contributes only its descendants.
		/// </summary>
		internal DataTable GetResultTable(TreeNode node)
		{
			var tempTable = new DataTable();
			if (node != null)
			{
				var children = node.GetChildren();
                foreach (var child in children)
				{
                    if (child.GetChildren() != null)
				    {
				        tempTable.Merge(child.GetData().GetFormatTable());
				        tempTable.Merge(GetResultTable(child));
				    }
				    else
                    {
						tempTable.Merge(child.GetData().GetFormatTable());
				    }
				}
			}
			return tempTable;
		}


		/// <summary>
		/// Sorts level by level: first the node's children, then every grandchild list, and so on
		/// until a level has no children.
		/// </summary>
		internal void Sort(TreeNode node,string sortField, bool isAsc)
		{
			var originalList = node.GetChildren();
			var nextList = new List<TreeNode>();
			SortList(originalList, sortField, isAsc);
			while (originalList.Count != 0)
			{
				nextList = originalList;
				originalList = new List<TreeNode>();
				foreach (var child in nextList)
				{
					if (child.GetChildren() != null)
					{
						SortList(child.GetChildren(), sortField, isAsc);
						originalList.AddRange(child.GetChildren());
					}
				}
			}
		}

		/// <summary>
		/// Bubble sort on CustomTable.Compare. Equal neighbours are never swapped, so their
		/// relative order is kept. Descending order swaps when the left item compares lower.
		/// </summary>
		private void SortList(IList<TreeNode> list,string field, bool isAsc)
		{
			for (var i = 0; i < list.Count; i++)
			{
				for (var j = 0; j < list.Count - i - 1; j++)
				{
					if (isAsc)
					{
						if (list[j].GetData().Compare(list[j + 1].GetData(), field) > 0)
						{
							var tempNode = list[j];
							list[j] = list[j + 1];
							list[j + 1] = tempNode;
						}
					}
					else
					{
						if (list[j].GetData().Compare(list[j + 1].GetData(), field) < 0)
						{
							var tempNode = list[j];
							list[j] = list[j + 1];
							list[j + 1] = tempNode;
						}
					}
				}
			}
		}
	}

}
