namespace CaltaFen.ROL.Client.FieldSelector.Comm
{
    /// <summary>
    /// Tag节点
    /// </summary>
    public class NodeTag
    {
        /// <summary>
        /// 节点类型
        /// </summary>
        public NodeType nodeType
        {
            // Tells apart the kinds of tree node that share this tag type.
            get;
            set;
        }

        /// <summary>
        /// 表或类型的Code
        /// </summary>
        public string tableCade
        {
            get;
            set;
        }
    }
}
