/*
 * Plain property bag for a web tree's selection and unfolding state; every property starts null or
 * false, and nothing here keeps them consistent with each other.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the providers of web trees.
    /// </summary>
    public class TreeProvider : IWebTreeProvider
    {
        public TreeItem SelectedItem { get; set; }

        public Dictionary<string, string[]> SelectedKeys { get; set; }

        public string[][] UnfoldedKeys { get; set; }

        public bool IsDefaultFirstSelected { get; set; }

        public IList<string> RichSelectedKeys { get; set; }

        public IList<string> NormalSelectedKeys { get; set; }

        public WebTreeKey SelectedKey { get; set; }
    }
}
