using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// A node of a web tree as a tree data set sends it: key, title, the css class of its icon
    /// (ImgClassName) and of the node itself (CustomClassName), its tool tip, the data kept with
    /// it (Tag), whether it can be expanded (HasChildren; the client then asks for its children
    /// with the node's key as ParentId) and whether it stands for no real row (IsVirtualNode).
    /// </summary>
    [Serializable]
    public class TreeItem : HtmlTreeItem
    {
        public TreeItem()
        {
        }

        public TreeItem(string key, string title, bool hasChildren)
        {
            Key = key;
            Title = title;
            HasChildren = hasChildren;
        }

        public TreeItem(string key, string title, string imgClassName, bool hasChildren)
            : this(key, title, imgClassName, null, null, hasChildren)
        {
        }

        public TreeItem(string key, string title, string imgClassName, string tag, bool hasChildren)
            : this(key, title, imgClassName, tag, null, hasChildren)
        {
        }

        public TreeItem(string key, string title, string imgClassName, string tag, string toolTip, bool hasChildren)
            : this(key, title, hasChildren)
        {
            ImgClassName = imgClassName;
            Tag = tag;
            ToolTip = toolTip;
        }

        public bool HasChildren { get; set; }

        public string ImgClassName { get; set; }

        public string CustomClassName { get; set; }

        public string ToolTip { get; set; }

        public bool IsVirtualNode { get; set; }

        /// <summary>Named values sent to the client with the node.</summary>
        public System.Collections.Generic.Dictionary<string, string> CustomDatas { get; set; }

        /// <summary>A number the tree keeps with the node, e.g. what kind of node it is.</summary>
        public int Value { get; set; }

        /// <summary>Further data sent to the client with the node.</summary>
        public object ExtData { get; set; }

        public object ExtData2 { get; set; }

        /// <summary>Named attributes sent to the client with the node.</summary>
        public System.Collections.Generic.Dictionary<string, object> Attrs { get; set; }
    }
}
