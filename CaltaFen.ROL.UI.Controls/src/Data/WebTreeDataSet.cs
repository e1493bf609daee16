using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// The data set of a web tree whose nodes are written as html (WebTreeItem) or as TreeItem,
    /// one level at a time as TreeDataSet sends them.
    /// </summary>
    public class WebTreeDataSet : TreeDataSet
    {
        public WebTreeDataSet()
        {
        }

        public WebTreeDataSet(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
