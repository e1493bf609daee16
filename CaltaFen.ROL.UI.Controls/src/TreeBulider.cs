using System;
using System.Collections.Generic;
using System.Reflection;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Builds a forest from flat items linked by ID/ParentID, read through the given getters.
    /// An item whose parent is not among the items is a root; siblings are sorted by the order
    /// getter's value with the given comparison (none: the items' own order).
    /// </summary>
    public class TreeBulider
    {
        private readonly List<Node> _root = new List<Node>();

        public TreeBulider(object[] items, MethodInfo idGetter, MethodInfo parentIdGetter, MethodInfo orderGetter, Comparison<object> orderComparison)
        {
            var nodes = new List<Node>();
            var byId = new Dictionary<object, Node>();
            foreach (var item in items)
            {
                var node = new Node(item, orderGetter == null ? null : orderGetter.Invoke(item, null));
                nodes.Add(node);
                var id = idGetter.Invoke(item, null);
                if (id != null && !byId.ContainsKey(id))
                    byId.Add(id, node);
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                var parentId = parentIdGetter.Invoke(items[i], null);
                Node parent;
                if (parentId != null && byId.TryGetValue(parentId, out parent) && parent != nodes[i])
                    parent.Children.Add(nodes[i]);
                else
                    _root.Add(nodes[i]);
            }
            if (orderComparison != null)
                Sort(_root, orderComparison);
        }

        /// <summary>Top nodes of the forest.</summary>
        public IList<Node> Root
        {
            get { return _root; }
        }

        private static void Sort(List<Node> nodes, Comparison<object> comparison)
        {
            // Stable sort: equal orders keep the items' own order.
            var indexed = new List<KeyValuePair<int, Node>>();
            for (int i = 0; i < nodes.Count; i++)
                indexed.Add(new KeyValuePair<int, Node>(i, nodes[i]));
            indexed.Sort((a, b) =>
            {
                int c = comparison(a.Value.Order, b.Value.Order);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            nodes.Clear();
            foreach (var pair in indexed)
            {
                nodes.Add(pair.Value);
                Sort(pair.Value.Children, comparison);
            }
        }

        /// <summary>
        /// One item of the tree with its children.
        /// </summary>
        public class Node
        {
            internal Node(object source, object order)
            {
                Source = source;
                Order = order;
                Children = new List<Node>();
            }

            public object Source { get; private set; }

            public object Order { get; private set; }

            public List<Node> Children { get; private set; }

            /// <summary>
            /// The node as a dictionary of the named fields (values from getValue(source, name)),
            /// with its children, made the same way, under "children" when it has any.
            /// </summary>
            public object ToJson(Func<object, string, object> getValue, params string[] names)
            {
                var json = new Dictionary<string, object>();
                foreach (var name in names)
                    json[name] = getValue(Source, name);
                if (Children.Count > 0)
                {
                    var children = new List<Dictionary<string, object>>();
                    foreach (var child in Children)
                        children.Add((Dictionary<string, object>)child.ToJson(getValue, names));
                    json["children"] = children;
                }
                return json;
            }
        }
    }
}
