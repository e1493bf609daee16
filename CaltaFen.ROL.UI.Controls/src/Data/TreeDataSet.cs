using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// The data set of a web tree, sent one level at a time: ParentId is the key of the node the
    /// client expands (empty for the first level), Provider.Index the first child it asks for when
    /// a level comes in pages.
    /// </summary>
    public class TreeDataSet : WebDataSet
    {
        public TreeDataSet()
        {
        }

        public TreeDataSet(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public string ParentId
        {
            get { return Provider.ParentId ?? ""; }
        }

        /// <summary>
        /// The result data (a node, or DataItem.ON_SUCCESS) the data set last gave its script.
        /// </summary>
        public ResultData ResultScriptData { get; set; }

        /// <summary>
        /// Has the client load the tree again.
        /// </summary>
        protected void ReloadEx()
        {
            Provider.EvalScript = new Reload();
        }

        /// <summary>
        /// Has the client load the tree again and then select the nodes given, each key with the
        /// path of keys from the root down to it.
        /// </summary>
        protected void ReloadEx(Dictionary<string, string[]> selectedKeys)
        {
            Provider.EvalScript = new ReloadSelecting(selectedKeys);
        }

        private class ReloadSelecting : Script
        {
            public ReloadSelecting(Dictionary<string, string[]> selectedKeys)
                : base("reload", selectedKeys)
            {
            }
        }
    }
}
