/*
 * Reads and writes nodes of the XML file whose path is given to the constructor. Every public call
 * reloads the file from disk, selects the root node by an XPath, then follows the path array one
 * child at a time to reach a parent node, and finally reads or changes a child of that parent
 * chosen by name. Reads return null, or an empty dictionary, when any step is missing. A missing
 * file, or one with no document element, raises FileNotFoundException. SetNodeValue saves the
 * whole document back to the same path after each change.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CaltaFen.ROL.UI.Common
{
    public class ConfigFileManager
    {
        private string _filePath = "";
        public const string CommonTaskCode = "0";
        /// <summary>
        /// Used as an extra key in each dictionary built by GetAllNodes, holding that node's text
        /// beside its attributes.
        /// </summary>
        public const string InnerText = "InnerText";

        public ConfigFileManager(string path)
        {
            _filePath = path;
        }

        public string GetNodeValue(string name, string[] path, string root)
        {
            XmlNode parentNode = GetParentNode(path, root);
            if (parentNode != null)
            {
                XmlNode node = parentNode.SelectSingleNode(name);
                if (node != null) { return node.InnerText; }
            }
            return null;
        }

        /// <summary>
        /// Returns each matching child under a 0-based key, with a map from every requested
        /// attribute to its value plus the InnerText entry. For example, two &lt;item
        /// key="a"&gt;x&lt;/item&gt; nodes read with attrs "key" give {0:{key:a, InnerText:x},
        /// 1:{...}}. If a requested attribute is absent on a node, Attributes[attr] is null and
        /// reading .Value throws.
        /// </summary>
        public IDictionary<int, IDictionary<string, string>> GetAllNodes(string name, string[] path, string root, params string[] attrs)
        {
            XmlNode parentNode = GetParentNode(path, root);
            Dictionary<int, IDictionary<string, string>> dic = new Dictionary<int, IDictionary<string, string>>();
            int i = 0;
            if (parentNode != null)
            {
                XmlNodeList nodeList = parentNode.SelectNodes(name);
                if (nodeList != null && nodeList.Count > 0)
                {
                    foreach (XmlNode node in nodeList)
                    {
                        if (node != null && node.Attributes != null)
                        {
                            Dictionary<string, string> d = new Dictionary<string, string>();
                            foreach(string attr in attrs)
                            {
                                d.Add(attr, node.Attributes[attr].Value);
                            }
                            d.Add(InnerText, node.InnerText);
                            dic.Add(i, d);
                            // The counter advances only for nodes that were added, so the keys
                            // stay contiguous even when nodes without attributes, such as text or
                            // comments, are skipped.
                            i++;
                        }
                    }
                }
            }
            return dic;
        }

        public string GetNodeAttribute(string name, string attr, string[] path, string root)
        {
            XmlNode parentNode = GetParentNode(path, root);
            if (parentNode != null)
            {
                XmlNode node = parentNode.SelectSingleNode(name);
                // As in GetAllNodes, an absent attribute makes the indexer return null and .Value
                // throw, rather than this method returning null.
                if (node != null && node.Attributes != null) { return node.Attributes[attr].Value; }
            }
            return null;
        }

        /// <summary>
        /// Returns false when the parent path cannot be resolved, and also when anything inside
        /// throws, including a missing file, because the load happens inside the try.
        /// </summary>
        public bool SetNodeValue(string name, string value, string[] path, string root)
        {
            try
            {
                XmlNode parentNode = GetParentNode(path, root);
                if (parentNode != null)
                {
                    XmlNode node = parentNode.SelectSingleNode(name);
                    if (node != null && parentNode.OwnerDocument != null)
                    {
                        node.InnerText = value;
                        parentNode.OwnerDocument.Save(_filePath);
                    }
                    else 
                    {
                        // Reached when the named child does not exist yet: a new element with that
                        // name and text is appended to the parent before the file is saved.
                        XmlDocument doc = parentNode.OwnerDocument ?? GetXmlDocument();
                        XmlElement newNode = doc.CreateElement(name);
                        newNode.InnerText = value;
                        parentNode.AppendChild(newNode);
                        doc.Save(_filePath);
                    }
                    
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private XmlDocument GetXmlDocument()
        {

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities that the file
            // refers to.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(this._filePath);
                if (xmlDoc.DocumentElement != null)
                {
                    return xmlDoc;
                }

                throw new System.IO.FileNotFoundException("查找配置文件失败，请检查文件是否存在！");
            }
            catch (Exception)
            {   
                // Every load failure, including malformed XML, surfaces as the same
                // FileNotFoundException, so callers cannot tell a missing file from a bad one.
                throw new System.IO.FileNotFoundException("查找配置文件失败，请检查文件是否存在！");
            }
        }

        /// <summary>
        /// Example: with root "config" and path {"a","b"}, it selects config, then a under it, then
        /// b under a. If a is absent, the loop stops and node[1] stays null, so null is returned. A
        /// null or empty path returns the root itself.
        /// </summary>
        private XmlNode GetParentNode(string[] path, string root)
        {
            XmlNode rootNode = GetRootNode(root);

            if (rootNode == null) { return null; }
            if (path == null || path.Length == 0) { return rootNode; }

            //逐级查找父节点
            int len = path.Length;
            XmlNode[] node = new XmlNode[len];
            for (int i = 0; i < len; ++i)
            {
                if (i == 0) { node[i] = rootNode.SelectSingleNode(path[i]); }
                else
                {
                    if (node[i-1] == null){ break; }
                    node[i] = node[i - 1].SelectSingleNode(path[i]);
                }
            }
            if (node[len - 1] != null) { return node[len - 1]; }

            return null;
        }

        private XmlNode GetRootNode(string root)
        {
            XmlDocument xmlDoc = GetXmlDocument();
            try
            {
                // The root is an XPath expression. An invalid expression throws, and that is
                // turned into null here, while load failures from GetXmlDocument above propagate.
                return xmlDoc.SelectSingleNode(root);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
