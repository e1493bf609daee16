/*
 * A tree node holding an arbitrary object, whose child list is created only on the first
 * InsertChild. Until then Count is 0, enumeration yields nothing and GetChild returns null.
 * Afterwards GetChild indexes the list directly and throws for an out-of-range index. Enumeration
 * covers direct children only.
 */
using System.Collections.Generic;
using System.Collections;

namespace CaltaFen.ROL.Definitions
{
    internal class SimpleTreeNode : IEnumerable<SimpleTreeNode> 
    {

        private SimpleTreeNode _Parent;
        private object _LinkValue;
        private List<SimpleTreeNode> _ChildNodes;

        public SimpleTreeNode(object linkValue)
        {
            _LinkValue = linkValue;
        }

        /// <summary>
        /// Chains to the public constructor for the value, then records the parent without adding
        /// this node to the parent's children.
        /// </summary>
        protected SimpleTreeNode(SimpleTreeNode parentNode, object linkValue):this(linkValue)
        {         
            _Parent = parentNode;
        }

        public int Count
        {
            get
            {
                if (_ChildNodes != null)
                {
                    return _ChildNodes.Count;
                }
                return 0;
            }
        } 

        public SimpleTreeNode Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }

        public object LinkValue
        {
            get
            {
                return _LinkValue;
            }
            set
            {
                _LinkValue = value;
            }
        }

        public SimpleTreeNode GetChild(int idx)
        {
            if (_ChildNodes != null)
            {
                return _ChildNodes[idx];
            }
            return null;
        }

        /// <summary>
        /// Empties the list but leaves each removed child's Parent pointing at this node.
        /// </summary>
        public void Clear()
        {
             if (_ChildNodes != null)
            {
                 _ChildNodes.Clear();
            }
        }

        /// <summary>
        /// Overwrites the child's previous parent, but does not remove the child from that parent's
        /// list.
        /// </summary>
        public void InsertChild(SimpleTreeNode childNode)
        {
            if (_ChildNodes == null)
            {
                _ChildNodes = new List<SimpleTreeNode>();
            }
            childNode.Parent = this;
            _ChildNodes.Add(childNode);
        }


        #region IEnumerable<SimpleTreeNode> 成员

        public IEnumerator<SimpleTreeNode> GetEnumerator()
        {
            if (_ChildNodes == null)
            {
                return new List<SimpleTreeNode>().GetEnumerator();
            }
            return _ChildNodes.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

   

}
