using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The key of a node of a web tree: its own id and the id of its parent, an empty ParentId
    /// marking a root node.
    /// </summary>
    [Serializable]
    public class WebTreeKey
    {
        public WebTreeKey(string id, string parentId)
        {
            Id = id;
            ParentId = parentId;
        }

        public string Id { get; private set; }

        public string ParentId { get; private set; }

        public override string ToString()
        {
            return Id;
        }
    }
}
