/*
 * Tree node type for the multi-choice tree, adding a parent link, a check state and a child list
 * to TreeItem. ParentId is the link that MTreeHelper.GetParents follows to build a search path,
 * and each constructor forwards to a TreeItem constructor.
 */
using CaltaFen.ROL.UI.Controls;
using System.Collections.Generic; 

namespace CaltaFen.ROL.UI.MultiChoiceTree
{ 
    public class MTreeItem : TreeItem
    {
        /// <summary>
        /// Key of the parent node; null or empty marks a top-level node, and the path climb stops
        /// there.
        /// </summary>
        public string ParentId { get; set; }

        public string RState { get; set; }

        /// <summary>Check state shown by the multi-choice tree: 0 not chosen, 2 chosen.</summary>
        public int State { get; set; }

        public ICollection<MTreeItem> ChildrenNodes { get; set; }

        public MTreeItem()
            : base()
        { }

        public MTreeItem(string key, string title, bool hasChildren)
            : base(key, title, hasChildren)
        { }

        public MTreeItem(string key, string title,
            string imgClassName, bool hasChildren)
            : base(key, title, hasChildren)
        { }

        public MTreeItem(string key, string title,
            string imgClassName, string tag, bool hasChildren)
            : base(key, title, imgClassName, hasChildren)
        { }

        public MTreeItem(string key, string title,
            string imgClassName, string tag, string tooltip, bool hasChildren)
            : base(key, title, imgClassName, tag, hasChildren)
        { }

        public MTreeItem(string key, string code, string title,
            string imgClassName, string tag, string tooltip, bool hasChildren)
            : base(key, title, imgClassName, tag, tooltip, hasChildren)
        { }
    }
}
