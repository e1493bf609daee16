/*
 * Keeps custom settings in a small XML file through an XmlDocument that stays in memory. Sections
 * are children of the root element and are found by their Name attribute, not by their element
 * name. A single value is an attribute on its section element, named after the key. A list lives
 * in a key child element, itself found by Name, whose Item0, Item1 and so on children each carry a
 * Value attribute. The constructor calls Open to load or create the document, the getters and
 * setters only change memory, and Save must be called to write the file.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace CaltaFen.ROL.BM.Common
{
    /// <summary>
    /// 本地数据XML类
    /// 用于存储自定义配置信息
    /// </summary>
    public class BMDataXml
    {
        private const string AttrKeyName = "Name";
        private const string AttrKeyValue = "Value";
        private const string AttrKeyItem = "Item";

        public BMDataXml(string fileName)
        {
            this.FileName = fileName;
            Open();
        }

        /// <summary>
        /// 配置文件名称
        /// </summary>
        public string FileName { set; get; }

        /// <summary>
        /// The in-memory document that every getter and setter reads and changes; nothing reaches
        /// disk until Save.
        /// </summary>
        XmlDocument doc = new XmlDocument();

        /// <summary>
        /// Parent of all sections for the overloads that take no node argument; Open sets it.
        /// </summary>
        private XmlNode RootNode;

        /// <summary>
        /// 打开
        /// </summary>
        public void Open()
        {
            // A missing file is not an error: the document stays empty and a "Root" element is
            // created in its place.
            if (File.Exists(this.FileName))
                doc.Load(this.FileName);
            this.RootNode = this.doc.DocumentElement;
            if (this.RootNode == null)
            {
                this.RootNode = this.doc.CreateElement("Root");
                this.RootNode = this.doc.AppendChild(this.RootNode);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // Writes the whole in-memory document back to FileName, creating or overwriting the
            // file.
            this.doc.Save(this.FileName);//保存 
        }


        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetData(string section, string key)
        {
            return GetData(RootNode, section, key);
        }

        /// <summary>
        /// 获取配置信息列表
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<string> GetDatas(string section, string key)
        {
            var list = GetDatas(RootNode, section, key);
            return list;
        }

        /// <summary>
        /// 获取配置信息列表
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<string> GetDatas(XmlNode pNode, string section, string key)
        {
            // An empty list comes back when the section or key is missing.
            List<string> itemList = new List<string>();
            XmlNode section_node = GetDataNode(pNode, section);
            if (section_node != null)
            {
                XmlNode key_node = GetDataNode(section_node, key);
                if (key_node != null)
                {
                    // Values are read in document order from any child that has a Value attribute;
                    // the ItemN names are not checked here.
                    foreach (XmlNode item in key_node.ChildNodes)
                    {
                        if (item.Attributes[AttrKeyValue] != null)
                        {
                            itemList.Add(item.Attributes[AttrKeyValue].Value);
                        }
                    }
                }
            }
            return itemList;
        }

        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetData(XmlNode pNode, string section, string key)
        {
            XmlNode section_node = GetDataNode(pNode, section);
            if (section_node != null && section_node.Attributes[key] != null)
                return section_node.Attributes[key].Value;
            // A missing section or attribute both give an empty string, so callers cannot tell
            // "not set" from an empty value.
            return "";
        }


        /// <summary>
        /// Only the first child whose Name matches is returned; later duplicates are never seen.
        /// </summary>
        public XmlNode GetDataNode(string section)
        {
            foreach (XmlNode item in RootNode.ChildNodes)
            {
                if (item.Attributes[AttrKeyName] != null && item.Attributes[AttrKeyName].Value == section)
                {
                    return item;
                }
            }
            return null;
        }

        public XmlNode GetDataNode(XmlNode pNode, string section)
        {
            foreach (XmlNode item in pNode.ChildNodes)
            {
                if (item.Attributes[AttrKeyName] != null && item.Attributes[AttrKeyName].Value == section)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 设置配置信息
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetData(XmlNode pNode, string section, string key, string value)
        {
            XmlNode section_node = GetDataNode(pNode, section);

            if (section_node == null)
            {
                // The section name becomes the element name, so it must be a valid XML name or
                // CreateElement throws. A key of "Name" would overwrite the section's lookup
                // attribute.
                section_node = doc.CreateElement(section);
                SetNodeAttribute(section_node, AttrKeyName, section);
                SetNodeAttribute(section_node, key, value);
                section_node = pNode.AppendChild(section_node);
            }
            // Runs in both branches, so a new section gets the key set twice with the same value.
            SetNodeAttribute(section_node, key, value);
        }


        /// <summary>
        /// 设置配置信息
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetData(string section, string key, string value)
        {
            SetData(this.RootNode, section, key, value);
        }


        /// <summary>
        /// 设置配置信息列表
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetDatas(string section, string key, List<string> value)
        {
            SetDatas(RootNode, section, key, value);
        }


        /// <summary>
        /// 设置配置信息列表
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetDatas(XmlNode pNode, string section, string key, List<string> value)
        {
            XmlNode section_node = GetDataNode(pNode, section);

            XmlNode key_node = null;
            if (section_node == null)
            {
                section_node = doc.CreateElement(section);
                SetNodeAttribute(section_node, AttrKeyName, section);
                section_node = pNode.AppendChild(section_node);
            }
            else
            {
                key_node = GetDataNode(section_node, key);
            }


            // A key node is looked up only inside an existing section; a new section always gets a
            // new key node.
            if (key_node == null)
            {
                key_node = doc.CreateElement(key);
                SetNodeAttribute(key_node, AttrKeyName, key);
                key_node = section_node.AppendChild(key_node);
            }

            // Overwrites Item0 to Item(n-1) in place and creates any that are missing.
            for (int i = 0; i < value.Count; i++)
            {
                string item_name = AttrKeyItem + i.ToString();
                XmlNode item_node = GetDataNode(key_node, item_name);

                if (item_node == null)
                {
                    item_node = doc.CreateElement(item_name);
                    item_node = key_node.AppendChild(item_node);
                }

                SetNodeAttribute(item_node, AttrKeyName, AttrKeyItem + i.ToString());
                SetNodeAttribute(item_node, AttrKeyValue, value[i]);
            }

            // Removes leftover items from the previous list, stopping at the first missing index.
            // For example, an old list of 5 and a new list of 3 removes Item3 and Item4, then
            // stops at Item5.
            for (int i = value.Count; ; i++)
            {
                XmlNode old_node = GetDataNode(key_node, AttrKeyItem + i.ToString());
                if (old_node == null)
                    break;
                key_node.RemoveChild(old_node);
            }

        }


        /// <summary>
        /// 设置节点属性
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        private void SetNodeAttribute(XmlNode node, string name, string value)
        {
            // Adds the attribute if it is absent, otherwise overwrites its value.
            if (node.Attributes[name] == null)
            {
                XmlAttribute att = null;
                att = this.doc.CreateAttribute(name);
                att.Value = value;
                node.Attributes.SetNamedItem(att);
                return;
            }
            node.Attributes[name].Value = value;
        }


        /// <summary>
        /// 获取节点
        /// </summary>
        /// <param name="fileName">配置文件名称</param>
        /// <returns></returns>
        public static BMDataXml GetDataXml(string fileName)
        {
            // Each call makes a new instance that reads the file again, so separate instances do
            // not share in-memory changes.
            BMDataXml data = new BMDataXml(fileName);
            return data;
        }

    }
}
