/*
 * Static helpers over an XmlDocument that wrap SelectSingleNode and SelectNodes. The lookup
 * methods return null when the path matches nothing, while AppendChild and InsertChild throw
 * DataUpDownLoadException through GetParent when the parent path is missing. A null xPath makes
 * the document itself the parent. The class holds no state.
 */
using System;
using System.Xml;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    /// <summary>
    /// 传输XML的节点操作：按XPath查找节点、取属性、在指定节点下追加或插入子节点
    /// </summary>
    public class XmlNodeOper
    {
        /// <summary>
        /// 按XPath查找一个节点，没有找到时返回null
        /// </summary>
        public static XmlNode FindNodeByXPath(string xPath, XmlDocument xmlDoc)
        {
            return xmlDoc.SelectSingleNode(xPath);
        }

        /// <summary>
        /// 按XPath查找所有匹配的节点
        /// </summary>
        public static XmlNodeList FindAllNodeByXPath(string xPath, XmlDocument xmlDoc)
        {
            // When the XPath matches nothing, SelectNodes gives an empty list, not null.
            return xmlDoc.SelectNodes(xPath);
        }

        /// <summary>
        /// 按XPath查找所有匹配的节点
        /// </summary>
        public static XmlNodeList FindNodeListByXPath(string xPath, XmlDocument xmlDoc)
        {
            // Runs the same query as FindAllNodeByXPath.
            return xmlDoc.SelectNodes(xPath);
        }

        /// <summary>
        /// XPath所指节点的全部子节点；节点不存在时返回null
        /// </summary>
        public static XmlNodeList FindAllChildNodeByXPath(string xPath, XmlDocument xmlDoc)
        {
            XmlNode node = xmlDoc.SelectSingleNode(xPath);
            return node == null ? null : node.ChildNodes;
        }

        /// <summary>
        /// XPath所指节点的第order个子节点（从0起）；节点或该位置不存在时返回null
        /// </summary>
        public static XmlNode FindChildNodeByOrder(string xPath, XmlDocument xmlDoc, int order)
        {
            XmlNode node = xmlDoc.SelectSingleNode(xPath);
            // The child-list indexer already yields null for an index past the end, e.g. order 3
            // with three children; only negative values are rejected here.
            if (node == null || order < 0)
            {
                return null;
            }
            return node.ChildNodes[order];
        }

        /// <summary>
        /// 节点的属性值；节点为null或没有该属性时返回null
        /// </summary>
        public static string GetAttributeByNode(string attrName, XmlNode node)
        {
            if (node == null || node.Attributes == null)
            {
                return null;
            }
            // Attributes is null for nodes that are not elements, such as text nodes, so that is
            // checked before the lookup.
            XmlAttribute attr = node.Attributes[attrName];
            return attr == null ? null : attr.Value;
        }

        /// <summary>
        /// 把节点加到XPath所指节点下（xPath为null时加到文档上）
        /// </summary>
        /// <param name="isInsertBeforeFirst">为true时放在第一个子节点之前，否则放在最后</param>
        public static void AppendChild(string xPath, XmlNode child, XmlDocument xmlDoc, bool isInsertBeforeFirst)
        {
            XmlNode parent = GetParent(xPath, xmlDoc);
            if (isInsertBeforeFirst)
            {
                // If the child is already in the tree, XmlNode moves it rather than copying it.
                parent.PrependChild(child);
            }
            else
            {
                parent.AppendChild(child);
            }
        }

        /// <summary>
        /// 把节点插到XPath所指节点的第index个子节点处（从0起），超出时放在最后
        /// </summary>
        public static void InsertChild(string xPath, XmlNode child, XmlDocument xmlDoc, int index)
        {
            XmlNode parent = GetParent(xPath, xmlDoc);
            // Example: with two children, index 1 inserts before the second child, while index 2
            // or -1 appends at the end.
            XmlNode refChild = index < 0 ? null : parent.ChildNodes[index];
            if (refChild == null)
            {
                parent.AppendChild(child);
            }
            else
            {
                parent.InsertBefore(child, refChild);
            }
        }

        private static XmlNode GetParent(string xPath, XmlDocument xmlDoc)
        {
            if (xPath == null)
            {
                // XmlDocument is itself an XmlNode, so a null path adds at root level, where a
                // second root element throws.
                return xmlDoc;
            }
            XmlNode parent = xmlDoc.SelectSingleNode(xPath);
            if (parent == null)
            {
                // The message joins the fixed text with the XPath that was not found.
                throw new DataUpDownLoadException(DataUpDownLoadException.CanntFindNode + "：" + xPath);
            }
            return parent;
        }
    }
}
