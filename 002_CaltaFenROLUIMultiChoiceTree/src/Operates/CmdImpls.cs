/*
 * Implements the selection commands that BaseImplsDispatcher runs. Each one reads keys through the
 * tree query and adds, removes or toggles them in the shared selected-key set. None of them reads
 * any OperationCmd field other than NodeId, and ClearAll reads none at all. Every method except
 * SingleSelect expects a non-null set.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.MultiChoiceTree.Operates
{
    /// <summary>
    /// Adds nothing to BaseImplsDispatcher; it runs commands through whatever mapper it is given.
    /// </summary>
    public class MTreeOptDispatcher : BaseImplsDispatcher
    {
        public MTreeOptDispatcher(TreeOptsMapper mapper)
            : base(mapper)
        { }
    }

    /// <summary>
    /// 选中节点
    /// </summary>
    public class SingleSelect : BaseCmdImpl
    {
        public SingleSelect(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // The node is looked up first, so an unknown NodeId is ignored and the key stored is
            // the node's own Key.
            MTreeItem md = TreeQuery.GetSingleNode(step.NodeId);
            if (md != null && selectedNodes != null && !selectedNodes.Contains(md.Key))
            {
                selectedNodes.Add(md.Key);
            }
        }
    }

    /// <summary>
    /// 取消节点
    /// </summary>
    public class SingleClear : BaseCmdImpl
    {
        public SingleClear(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // An unknown NodeId leaves the set unchanged.
            MTreeItem md = TreeQuery.GetSingleNode(step.NodeId);
            if (md != null && selectedNodes.Contains(md.Key))
            {
                selectedNodes.Remove(md.Key);
            }
        }
    }

    /// <summary>
    /// 级联选中
    /// </summary>
    public class CascadingSelect : BaseCmdImpl
    {
        public CascadingSelect(ITreeDBQuery query)
            : base(query)
        { }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // The node itself is added only if the lookup finds it, but its descendants are
            // fetched by step.NodeId either way.
            var singleNode = TreeQuery.GetSingleNode(step.NodeId);
            if (singleNode != null && !selectedNodes.Contains(singleNode.Key))
            {
                selectedNodes.Add(singleNode.Key);
            }

            // Example: for node A, with GetAllChildsKey returning B and C and an empty starting
            // set, the result is {A, B, C}.
            var keys = TreeQuery.GetAllChildsKey(step.NodeId);
            foreach (var key in keys)
            {
                if (!selectedNodes.Contains(key))
                {
                    selectedNodes.Add(key);
                }
            }
        }
    }

    /// <summary>
    /// 级联清除节点
    /// </summary>
    public class CascadingClear : BaseCmdImpl
    {
        public CascadingClear(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // Mirror of CascadingSelect: it removes the node and every key from GetAllChildsKey,
            // and leaves ancestors untouched.
            var singleNode = TreeQuery.GetSingleNode(step.NodeId);
            if (singleNode != null && selectedNodes.Contains(singleNode.Key))
            {
                selectedNodes.Remove(singleNode.Key);
            }

            var keys = TreeQuery.GetAllChildsKey(step.NodeId);
            foreach (var key in keys)
            {
                if (selectedNodes.Contains(key))
                {
                    selectedNodes.Remove(key);
                }
            }
        }
    }

    /// <summary>
    /// 选中下属节点
    /// </summary>
    public class SelectDirChilds : BaseCmdImpl
    {
        public SelectDirChilds(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // Adds only the keys GetDirChildsKey returns; the node named by NodeId is not added.
            var allChilds = TreeQuery.GetDirChildsKey(step.NodeId);
            foreach (string key in allChilds)
            {
                if (!selectedNodes.Contains(key))
                {
                    selectedNodes.Add(key);
                }
            }
        }
    }

    /// <summary>
    /// 清除下属节点
    /// </summary>
    public class ClearDirChilds : BaseCmdImpl
    {
        public ClearDirChilds(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // Removes only the keys GetDirChildsKey returns; the node itself keeps its state.
            var allChilds = TreeQuery.GetDirChildsKey(step.NodeId);
            foreach (string key in allChilds)
            {
                if (selectedNodes.Contains(key))
                {
                    selectedNodes.Remove(key);
                }
            }
        }
    }

    /// <summary>
    /// 选中所有子节点
    /// </summary>
    public class SelectAllChilds : BaseCmdImpl
    {
        public SelectAllChilds(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // Unlike CascadingSelect, this leaves the node named by NodeId as it was.
            var allChilds = TreeQuery.GetAllChildsKey(step.NodeId);
            foreach (string key in allChilds)
            {
                if (!selectedNodes.Contains(key))
                {
                    selectedNodes.Add(key);
                }
            }
        }
    }

    /// <summary>
    /// 清除所有子节点
    /// </summary>
    public class ClearAllChilds : BaseCmdImpl
    {
        public ClearAllChilds(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // Removes descendants only; the node named by NodeId keeps its state.
            var allChilds = TreeQuery.GetAllChildsKey(step.NodeId);
            foreach (string key in allChilds)
            {
                if (selectedNodes.Contains(key))
                {
                    selectedNodes.Remove(key);
                }
            }
        }
    }

    public class InvertSelect : BaseCmdImpl
    {
        public InvertSelect(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // Toggles each key GetAllNodesKey returns. Example: tree keys {A, B, C} and selected
            // {A, D} give {D, B, C}; D is kept because it is not among the tree's keys.
            var ivKeys = TreeQuery.GetAllNodesKey();
            foreach (var key in ivKeys)
            {
                if (selectedNodes.Contains(key))
                {
                    selectedNodes.Remove(key);
                }
                else
                {
                    selectedNodes.Add(key);
                }
            }
        }
    }

    public class SelectAll : BaseCmdImpl
    {
        public SelectAll(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // Forms the union with every key from GetAllNodesKey; keys already in the set,
            // including ones outside the tree, stay.
            var seths = TreeQuery.GetAllNodesKey();
            foreach (var hash in seths)
            {
                if (!selectedNodes.Contains(hash))
                    selectedNodes.Add(hash);
            }
        }
    }

    public class ClearAll : BaseCmdImpl
    {
        public ClearAll(ITreeDBQuery query)
            : base(query)
        {
        }

        public override void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes)
        {
            // Empties the whole set without calling the query, so keys outside the tree are
            // dropped too, unlike with InvertSelect.
            selectedNodes.Clear();
        }
    }
}
