/*
 * Builds trees from flat records in which each record yields its own key and its parent's key, in
 * array-backed or linked node form, and also defines a preorder ordering token. Public overloads
 * check arguments, pick a dictionary capacity and hand an enumerator to a private builder. Each
 * builder makes one pass that attaches every record to an already-seen parent, or else to a root
 * holding default(TNodeData). A backward pass over the root's children then moves each record
 * whose parent appeared later. Records whose parent key never matches stay as top-level children
 * of the returned root.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CaltaFen.Nep.Util
{
    public static class TreeHelper
    {
        public delegate TKey GetKey<TNodeData, TKey>(TNodeData nodeData);

        public delegate TKey GetParentKey<TNodeData, TKey>(TNodeData nodeData);

        /// <summary>
        /// The capacity hint comes from GetCount, so collections size the key dictionary exactly
        /// and any other sequence starts at 64.
        /// </summary>
        public static ArrayedTreeNode<TNodeData> BuildArrayedTree<TNodeData, TKey>(IEnumerable<TNodeData> nodesData, GetKey<TNodeData, TKey> keyGetter, GetParentKey<TNodeData, TKey> parentKeyGetter)
        {
            CheckMajorArgs(
                nodesData,
                keyGetter,
                parentKeyGetter);
            return BuildArrayedTree0(
                nodesData.GetEnumerator(),
                GetCount(nodesData, 0x40),
                keyGetter,
                parentKeyGetter);
        }

        public static LinkedTreeNode<TNodeData> BuildLinkedTree<TNodeData, TKey>(IEnumerable<TNodeData> nodesData, GetKey<TNodeData, TKey> keyGetter, GetParentKey<TNodeData, TKey> parentKeyGetter)
        {
            CheckMajorArgs(
                nodesData,
                keyGetter,
                parentKeyGetter);
            return BuildLinkedTree0(
                nodesData.GetEnumerator(),
                GetCount(nodesData, 0x40),
                keyGetter,
                parentKeyGetter);
        }

        /// <summary>
        /// nodeCount only sizes the key dictionary; every item the enumerator yields is read
        /// regardless, so a wrong count costs resizing, not data, while a negative one is rejected.
        /// </summary>
        public static ArrayedTreeNode<TNodeData> BuildArrayedTree<TNodeData, TKey>(IEnumerator<TNodeData> nodesData, int nodeCount, GetKey<TNodeData, TKey> keyGetter, GetParentKey<TNodeData, TKey> parentKeyGetter)
        {
            CheckMajorArgs(
                nodesData,
                keyGetter,
                parentKeyGetter);

            if (nodeCount < 0)
            {
                throw new ArgumentOutOfRangeException(
                    "nodeCount",
                    nodeCount,
                    "指定的节点个数无意义。");
            }

            return BuildArrayedTree0(
                nodesData,
                nodeCount,
                keyGetter,
                parentKeyGetter);
        }

        public static LinkedTreeNode<TNodeData> BuildLinkedTree<TNodeData, TKey>(IEnumerator<TNodeData> nodesData, int nodeCount, GetKey<TNodeData, TKey> keyGetter, GetParentKey<TNodeData, TKey> parentKeyGetter)
        {
            CheckMajorArgs(
                nodesData,
                keyGetter,
                parentKeyGetter);

            if (nodeCount < 0)
            {
                throw new ArgumentOutOfRangeException(
                    "nodeCount",
                    nodeCount,
                    "指定的节点个数无意义。");
            }

            return BuildLinkedTree0(
                nodesData,
                nodeCount,
                keyGetter,
                parentKeyGetter);
        }

        /// <summary>
        /// Shared null checks, typed as object so both the enumerable and the enumerator overloads
        /// can call it.
        /// </summary>
        private static void CheckMajorArgs(object nodesData, object keyGetter, object parentKeyGetter)
        {
            if (nodesData == null)
            {
                throw new ArgumentNullException("nodesData");
            }

            if (keyGetter == null)
            {
                throw new ArgumentNullException("keyGetter");
            }
            if (parentKeyGetter == null)
            {
                throw new ArgumentNullException("parentKeyGetter");
            }
        }

        /// <summary>
        /// Tries generic ICollection&lt;T&gt;.Count, then non-generic ICollection.Count; any other
        /// sequence gets defaultCount, so it is never enumerated just to count it.
        /// </summary>
        private static int GetCount<T>(IEnumerable<T> enumerable, int defaultCount)
        {
            var info1 = enumerable as ICollection<T>;
            if (info1 != null)
            {
                return info1.Count;
            }

            var info2 = enumerable as ICollection;
            if (info2 != null)
            {
                return info2.Count;
            }

            return defaultCount;
        }

        private static ArrayedTreeNode<TNodeData> BuildArrayedTree0<TNodeData, TKey>(IEnumerator<TNodeData> nodesData, int nodeCount, GetKey<TNodeData, TKey> keyGetter, GetParentKey<TNodeData, TKey> parentKeyGetter)
        {
            // Its Data is default(TNodeData) and its children are the top-level records.
            var rootNode = new ArrayedTreeNode<TNodeData>(default(TNodeData));
            var dictionary = new Dictionary<TKey, ArrayedTreeNode<TNodeData>>(nodeCount);
            ArrayedTreeNode<TNodeData> parentTreeNode;
            ArrayedTreeNode<TNodeData> curTreeNode;
            while (nodesData.MoveNext())
            {
                TNodeData curNodeData = nodesData.Current;
                // A record attaches directly only if its parent appeared earlier; otherwise it
                // waits under the root. A null parent key of a reference-typed TKey makes
                // TryGetValue throw.
                if (dictionary.TryGetValue(parentKeyGetter(curNodeData), out parentTreeNode))
                {
                    curTreeNode = parentTreeNode.AddChild(curNodeData);
                }
                else
                {
                    curTreeNode = rootNode.AddChild(curNodeData);
                }

                // Dictionary.Add throws ArgumentException on a repeated key, so keys must be
                // unique across the input.
                dictionary.Add(keyGetter(curNodeData), curTreeNode);
            }

            // Example: A(1, parent 0), B(2, parent 3), C(3, parent 0), D(4, parent 3). Pass one
            // gives root [A,B,C] with D under C. Walking i = 2, 1, 0, B's parent 3 is now known,
            // so B moves to the front of C's children, giving [B,D] in input order. Going backward
            // keeps lower indices valid after a removal, and prepending in reverse keeps the
            // original order.
            for (int i = rootNode.ChildCount - 1; i >= 0; i--)
            {
                curTreeNode = rootNode.GetChild(i);
                if (!dictionary.TryGetValue(parentKeyGetter(curTreeNode.Data), out parentTreeNode))
                    continue;

                rootNode.MoveChildAtToAhead(i, parentTreeNode);
            }

            rootNode.TrimExcess();

            return rootNode;
        }

        private static LinkedTreeNode<TNodeData> BuildLinkedTree0<TNodeData, TKey>(IEnumerator<TNodeData> nodesData, int nodeCount, GetKey<TNodeData, TKey> keyGetter, GetParentKey<TNodeData, TKey> parentKeyGetter)
        {
            var rootNode = new LinkedTreeNode<TNodeData>(default(TNodeData));
            var dictionary = new Dictionary<TKey, LinkedTreeNode<TNodeData>>(nodeCount);
            LinkedTreeNode<TNodeData> parentTreeNode;
            LinkedTreeNode<TNodeData> curTreeNode;
            TNodeData curNodeData;
            while (nodesData.MoveNext())
            {
                curNodeData = nodesData.Current;
                if (dictionary.TryGetValue(parentKeyGetter(curNodeData), out parentTreeNode))
                {
                    curTreeNode = parentTreeNode.AddChild(curNodeData);
                }
                else
                {
                    curTreeNode = rootNode.AddChild(curNodeData);
                }

                dictionary.Add(keyGetter(curNodeData), curTreeNode);
            }

            // Same backward sweep for the linked form: it starts at the first child's PrevSibling
            // and follows PrevSibling links until the first child itself has been handled.
            var node = rootNode.TheFirstChild;
            if (node != null)
            {
                curTreeNode = node.PrevSibling;
                do
                {
                    // Read before the move, because MoveToAhead relinks curTreeNode under another
                    // parent.
                    var nextBrotherTreeNode = curTreeNode.PrevSibling;
                    if (dictionary.TryGetValue(parentKeyGetter(curTreeNode.Data), out parentTreeNode))
                    {
                        curTreeNode.MoveToAhead(parentTreeNode);
                    }

                    // The check uses the saved first child and comes after any move, so the first
                    // child is also examined before the loop ends.
                    if (ReferenceEquals(curTreeNode, node))
                        break;

                    curTreeNode = nextBrotherTreeNode;
                } while (true);
            }

            return rootNode;
        }
    }
    /// <summary>
    /// Typesafe-enum class: the private constructor lets only nested types derive, so Preordering
    /// is the one instance and Value maps it to EVertexOrdering.
    /// </summary>
    public abstract class VertexOrdering
    {
        public static readonly VertexOrdering Preordering =
            new PreorderingImpl();
        private readonly EVertexOrdering _value;

        private VertexOrdering(EVertexOrdering value)
        {
            _value = value;
        }

        public EVertexOrdering Value
        {
            get
            {
                return _value;
            }
        }

        private class PreorderingImpl : VertexOrdering
        {
            internal PreorderingImpl()
                : base(EVertexOrdering.Preordering)
            {
            }
        }
    }
}
