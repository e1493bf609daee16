/*
 * Reads and edits the Data\FieldMapping.config XML file under the application base directory, and
 * reshapes XML strings exchanged with the report service. The constructor loads the file once.
 * Lookups and updates then work on that in-memory document through rootNode, and each update saves
 * the whole document back to the same path. FormatXmlData rewrites unit ids through
 * WstzServicesManager.FormatDwzdm, and getXmlAttribute reads one attribute from either an XML
 * fragment or a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace CaltaFen.ROL.BLL
{
    public class WstzConfigReader
    {
        /// <summary>
        /// Taken as the document's second top-level node (ChildNodes[1]). With a leading XML
        /// declaration, this is the root element.
        /// </summary>
        private XmlNode rootNode;
        private XmlDocument ConfigManager;

        /// <summary>
        /// A missing or malformed file makes the constructor throw, because Load is not wrapped.
        /// </summary>
        public WstzConfigReader()
        {
            ConfigManager = new XmlDocument();
            ConfigManager.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\FieldMapping.config"));
            rootNode = ConfigManager.ChildNodes[1];
        }
        /// <summary>
        /// 获取节点的文本
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public string GetTagText(string tagName)
        {
            try
            {
                if (rootNode == null)
                {
                    throw new Exception("加载配置文件失败！");
                }

                // tagName is an XPath expression evaluated relative to rootNode, so a plain name
                // matches only direct children. Any error, including a tag that does not exist,
                // yields null instead of an exception.
                XmlNode node = rootNode.SelectSingleNode(tagName);

                return node.InnerText ?? node.InnerText;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// 获取节点指定的属性的值
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="attrName"></param>
        /// <returns></returns>
        public string GetSingleAttrValue(string tagName, string attrName)
        {
            try
            {
                if (rootNode == null)
                {
                    throw new Exception("加载配置文件失败！");
                }

                // Returns null when the tag or the attribute is missing, because the resulting
                // exception is caught.
                XmlNode node = rootNode.SelectSingleNode(tagName);

                return node.Attributes[attrName].InnerText ?? node.Attributes[attrName].InnerText;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取所有的节点
        /// </summary>
        /// <returns></returns>
        public IList<XmlTagManager> GetAllTags()
        {
            List<XmlTagManager> lstTags = new List<XmlTagManager>();
            if (rootNode == null)
            {
                throw new Exception("加载配置文件失败！");
            }

            XmlNodeList xtNodeList = rootNode.ChildNodes;
            if (xtNodeList == null)
            {
                throw new Exception("XML文件中无任何节点！");
            }

            // Each direct child of rootNode becomes an XmlTagManager, and the list is empty when
            // rootNode has no children.
            for (int i = 0; i < xtNodeList.Count; i++)
            {
                XmlTagManager item = GetTagInfor(xtNodeList[i]);
                if (item != null)
                {
                    lstTags.Add(item);
                }

            }
            return lstTags;
        }

        /// <summary>
        /// 获取相同名称的节点集合
        /// </summary>
        /// <param name="tagName"></param>
        public XmlNodeList GetAllTags(string tagName)
        {
            return rootNode.SelectNodes(tagName);
        }


        /// <summary>
        /// 按名称查询节点
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public XmlTagManager GetSingleTag(string tagName)
        {
            if (rootNode == null)
            {
                throw new Exception("加载配置文件失败！");
            }
            // GetTagInfor turns a missing node into a null result.
            XmlNode xtNode = rootNode.SelectSingleNode(tagName);
            return GetTagInfor(xtNode);
        }


        /// <summary>
        /// 获取节点信息
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private XmlTagManager GetTagInfor(XmlNode node)
        {
            // Attributes stays null when the node has none. Otherwise each attribute becomes a
            // dictionary with "Name" and "Value" keys, in document order.
            IList<Dictionary<string, string>> lstNodeAttr = null;
            if (node == null)
            {
                return null;
            }
            XmlTagManager xtmanager = new XmlTagManager();
            xtmanager.TagName = node.Name;
            xtmanager.Text = node.InnerText ?? node.InnerText;
            if (node.Attributes.Count > 0)
            {
                lstNodeAttr = new List<Dictionary<string, string>>();

                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    Dictionary<string, string> dicNodeAttr = new Dictionary<string, string>();
                    dicNodeAttr["Name"] = node.Attributes[i].Name;
                    dicNodeAttr["Value"] = node.Attributes[i].InnerText ?? node.Attributes[i].InnerText;

                    lstNodeAttr.Add(dicNodeAttr);
                }
            }

            xtmanager.Attributes = lstNodeAttr;

            return xtmanager;
        }
        /// <summary>
        /// 修改配置文件中属性的值
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="attrName"></param>
        /// <param name="attrValue"></param>
        public bool UpdateTagAttr(string tagName, string[] attrName, string[] attrValue)
        {
            // Returns false, with no changes, when rootNode is null or the two arrays differ in
            // length. Names and values are paired by index: attributes missing from the node are
            // created, and existing ones are overwritten.
            if (rootNode == null)
            {
                return false;
            }
            XmlNode xtNode = rootNode.SelectSingleNode(tagName);
            if (attrName.Length != attrValue.Length)
            {
                return false;
            }
            for (int i = 0; i < attrName.Length; i++)
            {
                if (xtNode.Attributes[attrName[i]] == null)
                {
                    XmlAttribute addAttribute = ConfigManager.CreateAttribute(attrName[i]);
                    addAttribute.Value = attrValue[i];
                    xtNode.Attributes.Append(addAttribute);
                }
                else
                {
                    xtNode.Attributes[attrName[i]].InnerText = attrValue[i];
                }
            }
            // The whole document is written back to disk on each successful call.
            SaveXmlConfig();
            return true;
        }

        /// <summary>
        /// 更新Tag文本的值
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="tagText"></param>
        public bool UpdateTagText(string tagName, string tagText)
        {
            if (rootNode == null)
            {
                return false;
            }
            XmlNode xtNode = rootNode.SelectSingleNode(tagName);
            // Setting InnerText replaces all child content of the node with this text, and the
            // file is saved at once.
            xtNode.InnerText = tagText;
            SaveXmlConfig();
            return true;
        }
        /// <summary>
        /// 更新配置
        /// </summary>
        public void SaveXmlConfig()
        {
            ConfigManager.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\FieldMapping.config"));
        }


        /// <summary>
        /// 遍历xmlData数据，将单位代码中的数据按照配置添加前缀或后缀
        /// </summary>
        /// <param name="xmlData"></param>
        /// <param name="comptype"></param>
        /// <param name="region"></param>
        /// <param name="rootTag"></param>
        /// <returns></returns>
        public string FormatXmlData(string xmlData, int comptype, string region, string rootTag)
        {
            XmlDocument xdData = new XmlDocument();
            // With no XmlResolver, external DTDs or entities are not fetched. Preserving
            // whitespace keeps the original layout in the returned OuterXml.
            xdData.XmlResolver = null;
            xdData.PreserveWhitespace = true;

            xdData.LoadXml(xmlData);
            XmlNode root = xdData.SelectSingleNode(rootTag);

            // 1代表正编码，2负编码。
            XmlNodeList XmlNodeList = root.SelectNodes("comp");
            // Each comp child of the root node has its id replaced. For example, id "12345678",
            // region "AB" and comptype 1 give "AB" + "5678" + "1" = "AB56781". Ids shorter than
            // four characters make Substring throw ArgumentOutOfRangeException.
            for (int i = 0; i < XmlNodeList.Count; i++)
            {
                string oldValue = XmlNodeList[i].Attributes["id"].InnerText;

                //生成新的单位代码
                string newValue = WstzServicesManager.FormatDwzdm(oldValue, region, comptype);

                // Only the id attribute of this comp node is changed.
                XmlNodeList[i].Attributes["id"].InnerText = newValue;
            }
            return xdData.OuterXml;
        }
        /// <summary>
        /// 替换xml串中属性的值为报表中的新的值
        /// </summary>
        /// <param name="xmlData"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private void ReLoadXmlData(ref string xmlData, string oldValue, string newValue)
        {

            // Plain text replace of every occurrence anywhere in the string, not only in attribute
            // values.
            xmlData = xmlData.Replace(oldValue, newValue);
        }

        /// <summary>
        /// 读取xml中某个节点的属性值
        /// </summary>
        /// <param name="xmlData"></param>
        /// <param name="attrName"></param>
        /// <param name="tagName"></param>
        /// <param name="xmlFile"></param>
        /// <returns></returns>
        public string getXmlAttribute(string xmlData, string attrName, string tagName,string xmlFile)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            XmlNode xSinNode = null;
            if(!string.IsNullOrEmpty(xmlData))
            {
                // A fragment gets a declaration if it has none, then a synthetic <datas> root
                // after the declaration, so text with several top-level elements parses. For
                // example, "<a x='1'/><b/>" becomes "<?xml version="1.0" encoding="utf-8"
                // ?><datas><a x='1'/><b/></datas>".
                if (xmlData.IndexOf("?>") < 0)
                {
                    xmlData = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" + xmlData;
                }

                xmlData = xmlData.Replace("?>", "?><datas>") + "</datas>";

                xmlDoc.LoadXml(xmlData);
                XmlNode xmlRoot = xmlDoc.SelectSingleNode("datas");

                 xSinNode = xmlRoot.SelectSingleNode(tagName);
                if (xSinNode == null)
                {
                    return null;
                }
            }
            else
            {
                // Without xmlData, the file at xmlFile is loaded and searched under its confings
                // element.
                xmlDoc.Load(xmlFile);
                XmlNode xmlRoot = xmlDoc.SelectSingleNode("confings");

                  xSinNode = xmlRoot.SelectSingleNode(tagName);
                if (xSinNode == null)
                {
                    return null;
                }
            }

            // Null means the tag was not found, and an empty string means the tag exists without
            // this attribute.
            if (xSinNode.Attributes[attrName] != null)
            {
                return xSinNode.Attributes[attrName].InnerText;
            }
            else
            {
                return string.Empty;
            }
        }
    }


    /// <summary>
    /// 配置文件中的Tag对象
    /// </summary>
    public class XmlTagManager
    {
        public string TagName { get; set; }

        public IList<Dictionary<string, string>> Attributes { get; set; }

        public string Text { get; set; }
    }
}
