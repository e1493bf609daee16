/*
 * Wraps one XML upload document, loaded from a string or a file by the constructors, and answers
 * queries about it: the table nodes, the field nodes under one table, the entity nodes, and
 * attributes of the root and entity-list nodes. Every query builds an XPath from ClientXmlNode,
 * runs it through XmlNodeOper against the single XmlDocument in xmlDoc, and turns the matching
 * nodes into ClientFormInfo, ClientFieldInfoImpl or ClientEntityInfo objects. A constructor must
 * finish without throwing before any query runs, since all of them read xmlDoc. The XML text is
 * kept as given when it comes as a string, and otherwise is rebuilt from the document the first
 * time LoadXml is read.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;
using System.Xml;
using System.Text;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 解析加载的Xml
    /// </summary>
    public class ClientParseLoadXml:IClientParseXml
    {
        /// <summary>
        /// Cached XML text; the string constructors set it, while the file-path constructor leaves
        /// it null until LoadXml is first read.
        /// </summary>
        private string _LoadXml;

        /// <summary>
        /// Parsed document shared by every query method; assigned only in the constructors.
        /// </summary>
        private XmlDocument xmlDoc;

        #region IClientParseXml 成员

        /// <summary>
        /// 获取所有的表
        /// </summary>
        /// <returns></returns>
        public List<ClientFormInfo> GetAllTables()
        {
            string xPath = ClientXmlNode.GetTablesPath();
            // Each child node under the tables path becomes one ClientFormInfo whose code is the
            // element's name, so a table's code is its tag; a null lookup result gives null, not
            // an empty list.
            XmlNodeList nodes = XmlNodeOper.FindAllChildNodeByXPath(xPath, xmlDoc);
            if (nodes != null)
            {
                List<ClientFormInfo> clientTableInfos = new List<ClientFormInfo>(nodes.Count);
                foreach (XmlNode node in nodes)
                {
                    clientTableInfos.Add(new ClientFormInfo(node.Name));
                }
                return clientTableInfos;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取一张表中所有的指标
        /// </summary>
        /// <param name="formCode">表的代码</param>
        /// <returns>指标列表</returns>
        public List<ClientFieldInfoImpl> GetAllFieldsInTable(string formCode, INbToRoFieldMapping reverseFieldMap)
        {
            string xPath = ClientXmlNode.GetTablePath(formCode);
            XmlNodeList nodes = XmlNodeOper.FindAllChildNodeByXPath(xPath, xmlDoc);
            if (nodes != null)
            {
                Dictionary<string, ClientFieldInfoImpl> ListInfo= new Dictionary<string,ClientFieldInfoImpl>(nodes.Count);
                foreach (XmlNode node in nodes)
                {
                    // Attribute v holds the field code and r the relation full name.
                    string fieldCode = XmlNodeOper.GetAttributeByNode("v", node);
                    string relationFullname = XmlNodeOper.GetAttributeByNode("r", node);
                    //处理域映射
                    if (reverseFieldMap != null)
                    {
                        string roKey = string.Empty;
                        // When the mapping knows a Ro key for this field code in this table, that
                        // key replaces the r attribute, so the mapping takes precedence over the
                        // XML.
                        if (reverseFieldMap.TryGetRoKey(fieldCode, formCode, out roKey))
                        {
                            relationFullname = roKey;
                        }
                    }

                    ClientFieldInfoImpl fieldInfo = new ClientFieldInfoImpl(fieldCode, formCode, relationFullname);
                    // The key is the relation name when there is one, else the field code; a later
                    // node with the same key overwrites the earlier one, e.g. two nodes both with
                    // r="A.X" yield a single field, the last one.
                    string strKey = string.IsNullOrEmpty(relationFullname) ? fieldCode : relationFullname;
                    ListInfo[strKey] = fieldInfo;
                }
                return ListInfo.Values.ToList();
            }
            return null;
        }

        /// <summary>
        /// With isRelation true this delegates to the mapping-aware overload; otherwise it ignores
        /// r and the mapping, builds each field with a null relation name, and keys duplicates by
        /// field code alone, the last node with a given v winning.
        /// </summary>
        public List<ClientFieldInfoImpl> GetAllFieldsInTable(string formCode, bool isRelation, INbToRoFieldMapping fieldMap)
        {
            if (isRelation)
            {
                return GetAllFieldsInTable(formCode, fieldMap);
            }
            else
            {
                string xPath = ClientXmlNode.GetTablePath(formCode);
                XmlNodeList nodes = XmlNodeOper.FindAllChildNodeByXPath(xPath, xmlDoc);
                if (nodes != null)
                {
                    Dictionary<string, ClientFieldInfoImpl> dict = new Dictionary<string, ClientFieldInfoImpl>(nodes.Count);
                    foreach (XmlNode node in nodes)
                    {
                        string fieldCode = XmlNodeOper.GetAttributeByNode("v", node);
                        ClientFieldInfoImpl fieldInfo = new ClientFieldInfoImpl(fieldCode, formCode, null);
                        dict[fieldCode] = fieldInfo;
                    }
                    return dict.Values.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// 获取某一张表
        /// </summary>
        /// <param name="order">表的序号</param>
        /// <returns>表的信息</returns>
        public ClientFormInfo GetTableInfo(int order)
        {
            string xPath = ClientXmlNode.GetTablesPath();
            // Takes the child at position order under the tables path, as counted by
            // FindChildNodeByOrder; no such node gives null.
            XmlNode node = XmlNodeOper.FindChildNodeByOrder(xPath, xmlDoc, order);
            if (node == null)
                return null;
            return new ClientFormInfo(node.Name);
        }

        /// <summary>
        /// 获取某张表中的某一个指标
        /// </summary>
        /// <param name="order">指标的序号</param>
        /// <param name="formCode">表的代码</param>
        /// <returns>指标</returns>
        public ClientFieldInfoImpl GetFieldInfo(int order, string formCode)
        {
            // The table path is built here as the tables path plus '/' plus formCode, so formCode
            // must be usable as an XPath element step; no field mapping is applied, so r is
            // returned as written.
            StringBuilder xPath = new StringBuilder(ClientXmlNode.GetTablesPath());
            xPath.Append("/").Append(formCode);
            XmlNode node = XmlNodeOper.FindChildNodeByOrder(xPath.ToString(), xmlDoc, order);
            if (node == null)
                return null;
            string fieldCode = XmlNodeOper.GetAttributeByNode("v", node);
            string relationFullname = XmlNodeOper.GetAttributeByNode("r", node);
            return new ClientFieldInfoImpl(fieldCode, formCode, relationFullname);
        }

        /// <summary>
        /// 获取某一个实体
        /// </summary>
        /// <param name="order">实体的序号</param>
        /// <returns>实体</returns>
        public ClientEntityInfo GetEntityInfo(int order)
        {
            string xPath = ClientXmlNode.GetEntitysPath();
            XmlNode node = XmlNodeOper.FindChildNodeByOrder(xPath, xmlDoc, order);
            if (node == null)
                return null;
            // The entity's v attribute is parsed by EntityValueParseForXml into the value the
            // ClientEntityInfo is built from.
            return new ClientEntityInfo(EntityValueParseForXml.GetEntityValueByXmlNode(XmlNodeOper.GetAttributeByNode("v", node)));
        }

        /// <summary>
        /// 是否含有实体。
        /// </summary>
        /// <returns>如果含有则返回true，否则返回false</returns>
        public bool HasEntityInfo()
        {
            string xPath = ClientXmlNode.GetEntitysPath();
            XmlNode node = XmlNodeOper.FindNodeByXPath(xPath, xmlDoc);
            // True when the entity-list node has any child nodes; XmlNode.ChildNodes also counts
            // text and comment nodes, not only elements.
            if (node.ChildNodes.Count != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取加载文件的信息[根节点]。
        /// </summary>
        /// <returns>根节点的属性值</returns>
        public ClientRootInfo GetLoadRootInfo()
        {
            string xPath = ClientXmlNode.GetRootPath();
            XmlNode node = XmlNodeOper.FindNodeByXPath(xPath, xmlDoc);
            string taskSign = XmlNodeOper.GetAttributeByNode("taskSign", node);
            string periodOld = XmlNodeOper.GetAttributeByNode("period", node);
            // IsErrorCheck counts as true only for the exact string "1", so "true" or an absent
            // value give false; the other attributes are passed on as raw strings.
            bool isErrorCheck = XmlNodeOper.GetAttributeByNode("IsErrorCheck",node) == "1" ;
            string dataAreaCode = XmlNodeOper.GetAttributeByNode("dataAreaCode", node);
            string encoding = XmlNodeOper.GetAttributeByNode("encoding", node);
            // The last ClientRootInfo argument is passed as null.
            return new ClientRootInfo(taskSign, periodOld, isErrorCheck,dataAreaCode,encoding, null);
        }

        /// <summary>
        /// 获取加载文件的实体约束
        /// </summary>
        public ServerEntityConstraint GetEntityConstraint()
        {
            //找到实体根结点
            string xPath = ClientXmlNode.GetEntitysPath();
            XmlNode node = XmlNodeOper.FindNodeByXPath(xPath, xmlDoc);
            // These constraint attributes sit on the entity-list node itself; isEnforceReport is
            // true only for "1", while GC and CDGC are passed through unchanged.
            bool isEnforceReport = XmlNodeOper.GetAttributeByNode("isEnforceReport", node) == "1";
            string GC = XmlNodeOper.GetAttributeByNode("GC", node);
            string cdGC = XmlNodeOper.GetAttributeByNode("CDGC", node);
            return new ServerEntityConstraint(GC, cdGC,  isEnforceReport);
        }

        /// <summary>
        /// 获取加载文件的存储表约束
        /// </summary>
        public ClientFormConstraintImpl GetTableConstraint()
        {
            // Returns a new default ClientFormConstraintImpl on every call; nothing is read from
            // the document.
            return new ClientFormConstraintImpl();
        }

        /// <summary>
        /// Turns every child of the entity-list node into a ClientEntityInfo the same way
        /// GetEntityInfo does, in document order.
        /// </summary>
        public List<ClientEntityInfo> GetAllEntityInfos()
        {
            string xPath = ClientXmlNode.GetEntitysPath();
            XmlNodeList nodes = XmlNodeOper.FindAllChildNodeByXPath(xPath, xmlDoc);
            List<ClientEntityInfo> listInfos = new List<ClientEntityInfo>(nodes.Count);
            foreach (XmlNode node in nodes)
            {
                listInfos.Add(new ClientEntityInfo(EntityValueParseForXml.GetEntityValueByXmlNode(XmlNodeOper.GetAttributeByNode("v", node))));
            }
            return listInfos;
        }


        /// <summary>
        /// 加载文件字符串
        /// </summary>
        public string LoadXml
        {
            get
            {
                // After the file-path constructor _LoadXml starts null, so the first read
                // serializes the document with InnerXml and caches it for later reads.
                if (_LoadXml == null)
                {
                    if (this.xmlDoc != null)
                        _LoadXml = xmlDoc.InnerXml;
                    else
                        throw new DataUpDownLoadException("传入的对象为Null！");
                }
                return _LoadXml;
            }
        }

        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="xmlString">xml字符串</param>
        public ClientParseLoadXml(string xmlString)
        {
            try
            {
                // The text is stored before parsing, so LoadXml later returns the input exactly
                // rather than a re-serialized form.
                _LoadXml = xmlString;
                this.xmlDoc = new XmlDocument();
                // A null XmlResolver keeps the parser from fetching external DTDs or entities
                // while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlString);
            }
            catch (Exception e)
            {
                // Any load or parse failure is rethrown as DataUpDownLoadException carrying only
                // the inner message text.
                throw new DataUpDownLoadException("加载Xml字符串或文件出错" + e.Message);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="xmlPath">xml文件的路径</param>
        public ClientParseLoadXml(string xmlPath,bool isPath)
        {
            // isPath picks the source: true treats xmlPath as a file path and leaves _LoadXml
            // null; false treats it as XML text, exactly as the one-argument constructor does.
            try
            {
                if (isPath)
                {
                    this.xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(xmlPath);
                }
                else
                {
                    _LoadXml = xmlPath;
                    this.xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(xmlPath);
                }
            }
            catch (Exception e)
            {
                throw new DataUpDownLoadException("加载Xml字符串或文件出错" + e.Message);
            }
        }
    }
}
