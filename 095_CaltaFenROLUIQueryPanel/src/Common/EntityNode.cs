/*
 * Tree node data holder: an entity key string, a row caption, an integer level and child nodes.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.QueryPanel.Common
{
    public class EntityNode
    {
        public string EntityKeyData { get; set; }

        public string RowCaption { get; set; }

        public int Level { get; set; }

        public List<EntityNode> ChildNodes { get; set; }
    }
}
