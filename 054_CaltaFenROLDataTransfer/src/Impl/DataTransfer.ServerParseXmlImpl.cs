/*
 * Loads a server-side upload XML document, from a file path or an XML string, and reads it as
 * root, table, field and entity descriptions. Each read builds an XPath from the ServerXmlNode
 * constants, for example "/root/tables/{tableCode}". Tables are the children of /root/tables, each
 * table's fields are its own children, and entities are the children of /root/entitys. TableCount
 * and LoadXml are computed on first read and cached. The change methods edit entity nodes in
 * place, SaveXmlIntoFile writes the edited document, and Dispose clears the document reference.
 */
using System; 
using System.Collections.Generic; 
using System.Text; 
using System.Xml;
using CaltaFen.ROL.DataTransfer.Interface; 
using CaltaFen.ROL.DataTransfer.PublicClass; 

namespace CaltaFen.ROL.DataTransfer.Impl 
{
    /// <summary> 
    /// 服务器端解析上报数据功能实现 
    /// </summary> 
    public class ServerParseXmlImpl : IServerParseXml, IDisposable
    {
        #region 字段及属性 
        /// <summary> 
        /// 加载的上报Xml 
        /// <para>如果初始化为文件，此方法则返回文件的字符串</para> 
        /// </summary> 
        private string _LoadXml;
        /// <summary>
        /// For a string-built instance this returns the string exactly as passed to the
        /// constructor. For a file-built instance it is taken from the document on first read.
        /// Either way, the value does not reflect later in-memory edits.
        /// </summary>
        public string LoadXml
        {
            get
            {
                // The value is cached on first read, so a file-built instance copies InnerXml only
                // once. If it has not been read before Dispose, a later read throws because the
                // document is gone.
                if (this._LoadXml == null)
                {
                    if (this.xmlDoc != null)
                    {
                        this._LoadXml = this.xmlDoc.InnerXml;
                    }
                    else
                    {
                        throw new DataUpDownLoadException("传入的对象为Null！");
                    }
                }
                return this._LoadXml;
            }
        }
        /// <summary> 
        /// 加载的数据XML文档对象 
        /// </summary> 
        private XmlDocument xmlDoc;
        #endregion
        #region IDispoable 成员
        /// <summary> 
        /// 释放对象 
        /// </summary> 
        public void Dispose()
        {
            // Only the reference is dropped, so every method that uses xmlDoc depends on the
            // object not having been disposed.
            if (this.xmlDoc != null)
            {
                this.xmlDoc = null;
            }
        }
        #endregion
        /// <summary> 
        /// 构造函数 
        /// </summary> 
        /// <param name="xmlPath">Xml路径或字符串</param> 
        /// <param name="isPath">传入的第一个参数是否为文件路径</param> 
        public ServerParseXmlImpl(string xmlPath, bool isPath)
        {
            try
            {
                if (isPath)
                {
                    this.xmlDoc = new XmlDocument();
                    // With the resolver set to null, the document does not fetch external
                    // resources such as DTDs or external entities while loading.
                    this.xmlDoc.XmlResolver = null;
                    this.xmlDoc.Load(xmlPath);
                }
                else
                {
                    // The raw string is kept before parsing so LoadXml can return it unchanged. If
                    // parsing fails, the constructor throws anyway, so the stored string is never
                    // used.
                    this._LoadXml = xmlPath;
                    this.xmlDoc = new XmlDocument();
                    this.xmlDoc.XmlResolver = null;
                    this.xmlDoc.LoadXml(xmlPath);
                }
            }
            catch (Exception ex)
            {
                // Every load or parse failure is rethrown as a DataUpDownLoadException. Only the
                // inner message is kept in the text; the original exception object is not
                // attached.
                throw new DataUpDownLoadException("加载Xml字符串或文件出错" + ex.Message);
            }
        }
        /// <summary> 
        /// 数据表的总个数 -1表示没有获取值 
        /// </summary> 
        private int _TableCount = -1;
        public int TableCount
        {
            get
            {
                // -1 marks "not yet read". The count is the number of child nodes under
                // "/root/tables", computed once and then reused.
                if (_TableCount == -1)
                {
                    this._TableCount = this.GetTableCount();
                }
                return this._TableCount;
            }
        }
        private int GetTableCount()
        {
            string tableXPath = ServerXmlNode.GetTablesPath();
            XmlNode node = XmlNodeOper.FindNodeByXPath(tableXPath, this.xmlDoc);
            // ChildNodes counts every child node, including comments or text nodes, not only table
            // elements.
            return node.ChildNodes.Count;
        }
        public ServerTableInfo GetTableInfo(string tableCode, bool isGetField)
        {
            // Looks up a table element by name. For tableCode "T1" the path is "/root/tables/T1".
            // If no node is found, the method returns null instead of throwing.
            string tableXPath = ServerXmlNode.GetTablePath(tableCode);
            XmlNode node = XmlNodeOper.FindNodeByXPath(tableXPath, this.xmlDoc);
            if (node == null)
            {
                return null;
            }
            return GetTableInfo(node, isGetField);
        }
        private ServerTableInfo GetTableInfo(XmlNode node, bool isGetField)
        {
            if (node == null)
            {
                return null;
            }
            string isPrimary = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrPrimary, node);
            string dbTableName = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDbTableName, node);
            string dataCode = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDataName, node);
            string dbTempTableName = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDbTempTableName, node);
            string tableType = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrTableType, node);
            // The table-type attribute is passed through as a raw string here, whereas
            // GetAllTableInfo converts it to UpLoadFormType itself.
            ServerTableInfo info = new ServerTableInfo(node.Name, isPrimary, dbTableName, dataCode, dbTempTableName, tableType);
            if (!isGetField)
            {
                return info;
            }//如果有字段集合注册字段信息 
            // Fields are fetched by position 0, 1, 2, … until GetFieldInfo returns null. The
            // result therefore holds the field nodes in document order, up to the first position
            // with no node.
            int order = 0;
            ServerFieldInfo fieldInfo;
            while (true)
            {
                // Fields are looked up under the table path built from info.Code, not from the
                // node passed in. The two must therefore resolve to the same table element.
                fieldInfo = GetFieldInfo(order, info.Code);
                order++;
                if (fieldInfo == null)
                {
                    break;
                }
                info.AddFieldInfo(fieldInfo);
            }
            return info;
        }
        public ServerTableInfo GetTableInfo(int order, bool isGetField)
        {
            string xPath = ServerXmlNode.GetTablesPath();
            // Selects the table by position among the children of "/root/tables". A null result
            // flows into GetTableInfo(node, …), which returns null.
            XmlNode tableNode = XmlNodeOper.FindChildNodeByOrder(xPath, this.xmlDoc, order);
            return GetTableInfo(tableNode, isGetField);
        }
        public ServerFieldInfo GetFieldInfo(int order, string tableCode)
        {
            StringBuilder sbPath = new StringBuilder(ServerXmlNode.GetTablesPath());
            // For tableCode "T1" the path is "/root/tables/T1". The field is the child at position
            // order under that element.
            sbPath.Append(ServerXmlNode.XieXian).Append(tableCode);
            XmlNode ndFieldInfo = XmlNodeOper.FindChildNodeByOrder(sbPath.ToString(), this.xmlDoc, order);
            if (ndFieldInfo == null)
            {
                return null;
            }
            string code = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrFieldCode, ndFieldInfo);
            string relationField = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrRelationField, ndFieldInfo);
            string title = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrTitle, ndFieldInfo);
            string dbCode = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDbFieldName, ndFieldInfo);
            string len = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrLen, ndFieldInfo);
            string type = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrType, ndFieldInfo);
            string isUnique = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrUnique, ndFieldInfo);
            string canNull = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrCanNull, ndFieldInfo);
            string precise = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrPrecise, ndFieldInfo);
            string defaultValue = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDefaultValue, ndFieldInfo);
            // Convert.ToInt32 turns a missing length (null) into 0 and throws FormatException on
            // non-numeric text. The unique and nullable flags are true only when the attribute is
            // exactly "1": "0", empty or missing all give false. The field code attribute is split
            // into field code and parent code by ClientFieldInfoImpl.
            return new ServerFieldInfo(ClientFieldInfoImpl.GetFieldCode(code), ClientFieldInfoImpl.GetParentCode(code), relationField, tableCode, title, dbCode, Convert.ToInt32(len), type, isUnique == ServerXmlNode.True, canNull == ServerXmlNode.True, precise, defaultValue);
        }
        public ServerTableConstraintImpl GetTableConstraint()
        {
            string xPath = ServerXmlNode.GetTablesPath();
            XmlNode tablesNode = XmlNodeOper.FindNodeByXPath(xPath, this.xmlDoc);
            string split = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrSplit, tablesNode);
            return new ServerTableConstraintImpl();
        }
        public ServerRootInfo GetRootInfo()
        {
            string xPath = ServerXmlNode.GetRootPath();
            XmlNode root = XmlNodeOper.FindNodeByXPath(xPath, this.xmlDoc);
            string enclose = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrEnclose, root);
            string task = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrTaskSign, root);
            string period = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrPeriod, root);
            // Error checking is on only when the attribute is exactly "1".
            bool isErrorCheck = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrIsErrorCheck, root) == ServerXmlNode.True;
            string split = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrSplit, root);
            string dateFormat = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDateFormat, root);
            string dataCode = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDataAreaCode, root);
            string encoding = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrEncodingName, root);
            string taskPrefix = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrTaskPrefix, root);
            // Reads the attributes of the "/root" element into a ServerRootInfo.
            return new ServerRootInfo(task, period, isErrorCheck, dateFormat, dataCode, encoding, taskPrefix);
        }
        public ServerEntityInfo GetEntityInfo(int order)
        {
            string xPath = ServerXmlNode.GetEntitysPath();
            // Selects the entity at position order under "/root/entitys".
            XmlNode node = XmlNodeOper.FindChildNodeByOrder(xPath, this.xmlDoc, order);
            string attr = null;
            // When the entity has a client key attribute ("v"), the three-argument constructor
            // also records that key. Otherwise only the server key ("s") and the status are used.
            // GetEntityValueByXmlNode returns its input unchanged, so the server key attribute is
            // passed as is.
            if ((attr = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrClientEntityKey, node)) != null)
            {
                return new ServerEntityInfo(EntityValueParseForXml.GetEntityValueByXmlNode(XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrServerEntityKey, node)), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrEntityStatus, node), attr);
            }
            else
            {
                return new ServerEntityInfo(EntityValueParseForXml.GetEntityValueByXmlNode(XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrServerEntityKey, node)), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrEntityStatus, node));
            }
        }
        public List<ServerEntityInfo> GetAllEntityInfo()
        {
            string xPath = ServerXmlNode.GetEntitysPath();
            XmlNodeList nodes = XmlNodeOper.FindAllChildNodeByXPath(xPath, this.xmlDoc);
            List<ServerEntityInfo> list = new List<ServerEntityInfo>(nodes.Count);
            foreach (XmlNode node in nodes)
            {
                // Unlike GetEntityInfo, this always uses the two-argument constructor and never
                // reads the client key attribute.
                list.Add(new ServerEntityInfo(EntityValueParseForXml.GetEntityValueByXmlNode(XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrServerEntityKey, node)), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrEntityStatus, node)));
            }
            return list;
        }
        public List<ServerTableInfo> GetAllTableInfo(bool isGetFieldInfo)
        {
            string xPath = ServerXmlNode.GetTablesPath();
            XmlNodeList nodeList = XmlNodeOper.FindAllChildNodeByXPath(xPath, this.xmlDoc);
            List<ServerTableInfo> tablesList = new List<ServerTableInfo>(nodeList.Count);
            foreach (XmlNode node in nodeList)
            {
                var serverTableInfo = new ServerTableInfo(node.Name, XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrPrimary, node), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDbTableName, node), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDataName, node), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDbTempTableName, node));
                string tableType = XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrTableType, node);
                if (!string.IsNullOrEmpty(tableType))
                {
                    // The table type is set only when the attribute is non-empty. Its numeric text
                    // is cast straight to UpLoadFormType, for example "2" gives the enum member
                    // with value 2. Non-numeric text throws FormatException.
                    serverTableInfo.TableType = (UpLoadFormType)(Convert.ToInt32(tableType));
                }
                if (isGetFieldInfo)
                {
                    // Fields are read by the table element's own name, so they come from the first
                    // element matching "/root/tables/{name}".
                    List<ServerFieldInfo> fieldsList = GetAllFieldsInfo(node.Name);
                    serverTableInfo.AddFieldInfo(fieldsList);
                }
                tablesList.Add(serverTableInfo);
            }
            return tablesList;
        }
        public List<ServerFieldInfo> GetAllFieldsInfo(string tableCode)
        {
            string xPath = ServerXmlNode.GetTablePath(tableCode);
            XmlNodeList nodeList = XmlNodeOper.FindAllChildNodeByXPath(xPath, this.xmlDoc);
            List<ServerFieldInfo> fieldsList = new List<ServerFieldInfo>(nodeList.Count);
            foreach (XmlNode node in nodeList)
            {
                // Each field is built the same way as in GetFieldInfo: a missing length becomes 0,
                // and the flags are true only for "1". The table code is the value passed in.
                fieldsList.Add(new ServerFieldInfo(ClientFieldInfoImpl.GetFieldCode(XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrFieldCode, node)), ClientFieldInfoImpl.GetParentCode(XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrFieldCode, node)), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrRelationField, node), tableCode, XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrTitle, node), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDbFieldName, node), Convert.ToInt32(XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrLen, node)), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrType, node), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrUnique, node) == ServerXmlNode.True, XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrCanNull, node) == ServerXmlNode.True, XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrPrecise, node), XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDefaultValue, node)));
            }
            return fieldsList;
        }
        /// <summary>
        /// Keeps the entity nodes whose element names are keys in entityKeys; the values are not
        /// read.
        /// </summary>
        public void ChangeEntityInfo(Dictionary<string, string> entityKeys)
        {
            string xPath = ServerXmlNode.GetEntitysPath();
            XmlNodeList nodeList = XmlNodeOper.FindAllChildNodeByXPath(xPath, this.xmlDoc);
            int existCount = 0;
            foreach (XmlNode node in nodeList)
            {
                if (!entityKeys.ContainsKey(node.Name))
                {
                    // RemoveAll strips the node's children and attributes, but the empty element
                    // itself stays in the document.
                    node.RemoveAll();
                }
                else
                {
                    existCount++;
                }
            }
            // The check runs after the nodes have been cleared. For example, with keys {A, B} and
            // nodes A and C, node C is emptied, existCount is 1, and the exception is thrown with
            // the document already changed.
            if (existCount != entityKeys.Count)
            {
                throw new DataUpDownLoadException("传入的实体节点部分不存在");
            }
        }
        public void ChangeEntityInfoByMap(UI.Common.Mapping.EntityMapping.EntityMappingData mapEntity)
        {
            if (mapEntity == null)
                return;
            string xPath = ServerXmlNode.GetEntitysPath();
            var xmlAttrCollection = XmlNodeOper.FindAllChildNodeByXPath(xPath, this.xmlDoc);
            string oldEntityValue;
            string newEntityValue;
            // Each child of "/root/entitys" is cast to XmlElement, so any non-element child there
            // makes the loop throw.
            foreach (XmlElement element in xmlAttrCollection)
            {
                // GetAttribute returns an empty string when "s" is missing, so the mapping lookup
                // never gets null.
                oldEntityValue = element.GetAttribute(ServerXmlNode.AttrServerEntityKey);
                newEntityValue = oldEntityValue;
                if (mapEntity != null && mapEntity.HasEntityMap)
                {
                    newEntityValue = mapEntity.GetNbValue(oldEntityValue);
                }
                // The attribute is rewritten only when the mapping yields a non-empty value. An
                // empty or null result leaves the original key in place.
                if (!string.IsNullOrEmpty(newEntityValue))
                {
                    element.SetAttribute(ServerXmlNode.AttrServerEntityKey, newEntityValue);
                }
            }
        }
        public void ChangeEntityInfoByMap(Dictionary<string, string> mapEntity)
        {
            if (mapEntity == null)
                return;
            string xPath = ServerXmlNode.GetEntitysPath();
            var xmlAttrCollection = XmlNodeOper.FindAllChildNodeByXPath(xPath, this.xmlDoc);
            string outString = string.Empty;
            string oldEntityValue;
            foreach (XmlElement element in xmlAttrCollection)
            {
                oldEntityValue = element.GetAttribute(ServerXmlNode.AttrServerEntityKey);
                // Rewrites the server key only on a hit with a non-empty value. With the map
                // {"001": "100"}, s="001" becomes "100"; unmapped keys are left as they are.
                if (mapEntity.TryGetValue(oldEntityValue, out outString) && !string.IsNullOrEmpty(outString))
                {
                    element.SetAttribute(ServerXmlNode.AttrServerEntityKey, outString);
                }
            }
        }

        public void SaveXmlIntoFile(string xmlFilePath)
        {
            // Saves the current in-memory document, including any changes made by the
            // ChangeEntityInfo methods. LoadXml is not updated.
            this.xmlDoc.Save(xmlFilePath);
        }

        public List<ServerFieldInfo> GetTheFieldInfo(string searchPattern)
        {
            // Takes any caller-supplied XPath. Each matched node is read as a field, and null is
            // returned when the lookup yields no list.
            XmlNodeList nodeList = XmlNodeOper.FindNodeListByXPath(searchPattern, this.xmlDoc);
            if (nodeList == null)
                return null;

            List<ServerFieldInfo> fieldsList = new List<ServerFieldInfo>(nodeList.Count);
            foreach (XmlNode node in nodeList)
            {
                // The table code comes from each node's parent element name, so the matched nodes
                // are expected to be direct children of a table element.
                fieldsList.Add(new ServerFieldInfo(
                    ClientFieldInfoImpl.GetFieldCode(XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrFieldCode, node)),
                    ClientFieldInfoImpl.GetParentCode(XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrFieldCode, node)),
                    XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrRelationField, node),
                    node.ParentNode.Name,
                    XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrTitle, node),
                    XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDbFieldName, node),
                    Convert.ToInt32(XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrLen, node)),
                    XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrType, node),
                    XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrUnique, node) == ServerXmlNode.True,
                    XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrCanNull, node) == ServerXmlNode.True,
                    XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrPrecise, node),
                    XmlNodeOper.GetAttributeByNode(ServerXmlNode.AttrDefaultValue, node)));
            }
            return fieldsList;
        }
    }
}
