/*
 * Loads one access service's settings from an XML file and answers queries about them. The
 * constructor runs Initialize once. Initialize takes the write lock and has the nested loader
 * read, in order, the service's Access element, the authorized client addresses, the syslog
 * targets, the per-data access modes and, if an Entity element exists, the entity table and its
 * mappings. A configuration error is caught and kept as a message rather than escaping. Every
 * public query except IsEffective first calls CheckConfigError, which rethrows that message, so a
 * broken file surfaces on each use while IsEffective reports false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using CaltaFen.ROL.Definitions;
using System.Xml;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Diagnostics.CodeAnalysis;

namespace CaltaFen.ROL.BLL.BaseDataAccess.AccessConfig
{
    /// <summary>
    /// Built only through the internal constructor, which takes the file path and the owning
    /// service that every error message is tied to.
    /// </summary>
    public sealed class AccessConfig
    {
        /// <summary>
        /// 配置文件路径
        /// </summary>
        private readonly String _configFilePath;


        /// <summary>
        /// 拥有者
        /// </summary>
        private readonly AccessService _ownerAccessService;


        /// <summary>
        /// 配置错误消息
        /// </summary>
        private String _configErrorMessage;


        /// <summary>
        /// 是否加载了有效的配置数据
        /// </summary>
        private volatile Boolean _isEffective;


        /// <summary>
        /// 对象Syslog/IP/端口 Pair 数组
        /// </summary>
        private List<IPEndPoint> _objectSyslogIPEndPoints;


        /// <summary>
        /// 已授权对象IP地址集合
        /// </summary>
        private volatile HashSet<IPAddress> _authorizedObjectIPAddress;


        /// <summary>
        /// 基础实体表名
        /// </summary>
        private String _baseEntityTableName;


        /// <summary>
        /// 基础实体字段映射关系
        /// </summary>
        private Dictionary<Int32, String> _baseEntityFieldMapping;


        /// <summary>
        /// 基础实体属性映射关系
        /// </summary>
        private Dictionary<String, String> _baseEntityAttrMapping;


        /// <summary>
        /// 数据接入主被动模式是否允许
        /// </summary>
        private Dictionary<AccessData, Dictionary<AccessMode, Boolean>> _dataAccessModeAuthorization;


        /// <summary>
        ///         是否加载了有效的配置数据
        ///         TRUE : 配置文件有效，服务能开启
        ///         FALSE : 配置文件失效，服务会关闭
        /// </summary>
        public Boolean IsEffective
        {
            get
            {
                // True only after the whole load finished without an AccessConfigErrorException;
                // the field is volatile, so it is read here without taking the lock.
                return _isEffective;
            }
        }


        /// <summary>
        /// 设计调用顺序 保证只能读的时候可读，只能写的时候可写，读写互斥
        /// </summary>
        private readonly ReaderWriterLockSlim _readerWriterLock = new ReaderWriterLockSlim();


        /// <summary>
        /// 构造协同单位数据接入配置管理器实例
        /// </summary>
        internal AccessConfig(String configFilePath, AccessService ownerAccessService)
        {
            _configFilePath = configFilePath;
            _ownerAccessService = ownerAccessService;

            // The file is read once, during construction; the class exposes no other path that
            // reloads it.
            Initialize();
        }


        /// <summary>
        /// 生成配置数据
        /// </summary>
        private void Initialize()
        {
            _readerWriterLock.EnterWriteLock();

            try
            {
                // Exceptions other than AccessConfigErrorException, such as malformed XML or an
                // out-of-range syslog port, are not caught here and leave the constructor.
                AccessConfigLoaderSaver.LoadConfigFromFile(this, _configFilePath);

                // Set only after every loading step has returned, so a failure at any step leaves
                // it false.
                _isEffective = true;
            }
            catch (AccessConfigErrorException ex)
            {
                // Only the message is kept, and CheckConfigError wraps it in a new exception for
                // each caller; fields assigned before the failing step keep their partial values.
                _configErrorMessage = ex.Message;
                _isEffective = false;
            }
            finally
            {
                // Released in finally, so an uncaught exception from the loader does not leave the
                // write lock held.
                _readerWriterLock.ExitWriteLock();
            }
        }


        /// <summary>
        /// 检测配置错误
        /// </summary>
        private void CheckConfigError()
        {
            _readerWriterLock.EnterReadLock();

            try
            {
                // A null message means the load succeeded; any stored message turns every query
                // into an AccessConfigErrorException.
                if (_configErrorMessage != null)
                    throw new AccessConfigErrorException(_ownerAccessService, _configErrorMessage);
            }
            finally
            {
                _readerWriterLock.ExitReadLock();
            }
        }


        /// <summary>
        /// 获取对象Syslog信息
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IEnumerable<IPEndPoint> ObjectSyslogIpEndPoints
        {
            get
            {
                CheckConfigError();

                var result = new List<IPEndPoint>(_objectSyslogIPEndPoints.Count);

                foreach (var item in _objectSyslogIPEndPoints)
                {
                    // Each endpoint is rebuilt from its address text and port, so callers get new
                    // objects and changes to them do not reach the stored list.
                    IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(item.Address.ToString()), item.Port);
                    result.Add(endPoint);
                }

                return result;
            }
        }


        /// <summary>
        /// 基础实体表名
        /// </summary>
        public String BaseEntityTableName
        {
            get
            {
                CheckConfigError();

                // Holds the validated table code, or DW when the EntityTable element gave no name.
                return _baseEntityTableName;
            }
        }


        /// <summary>
        /// 查询实体字段的映射指标表达式
        /// </summary>
        public String GetEntityFieldMapping(Int32 fieldId)
        {
            CheckConfigError();

            String mappingExpression;

            if (_baseEntityFieldMapping.TryGetValue(fieldId, out mappingExpression))
                return mappingExpression;

            // An unmapped field is a configuration error rather than a null result;
            // ExistsEntityFieldMapping tests for a mapping without throwing.
            throw new AccessConfigErrorException(_ownerAccessService, "未能找到基础实体字段" + fieldId + "的映射指标配置。");
        }


        /// <summary>
        /// 实体字段映射关系字典
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public Dictionary<Int32, String>.Enumerator EntityFieldMapping
        {
            get
            {
                CheckConfigError();

                // The enumerator walks the stored dictionary itself, so no copy is made on each
                // call.
                return this._baseEntityFieldMapping.GetEnumerator();
            }
        }


        /// <summary>
        /// 属性字段映射关系字典
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public Dictionary<String, String>.Enumerator EntityAttrMapping
        {
            get
            {
                CheckConfigError();

                return this._baseEntityAttrMapping.GetEnumerator();
            }
        }


        /// <summary>
        /// 查询实体字段是否存在
        /// </summary>
        public Boolean ExistsEntityFieldMapping(Int32 fieldId)
        {
            CheckConfigError();

            // Keys are field definition IDs resolved during loading, not the field codes written
            // in the file.
            return _baseEntityFieldMapping.ContainsKey(fieldId);
        }


        /// <summary>
        /// 已映射的字段
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IEnumerable<FieldDefine> MappedFields
        {
            get
            {
                CheckConfigError();

                var fields = new FieldDefine[this._baseEntityFieldMapping.Count];
                // A runtime controller is obtained from the factory on every access to this
                // property.
                IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                int i = 0;

                foreach (int fieldId in this._baseEntityFieldMapping.Keys)
                {
                    // The array is sized to the mapping count and filled in key order, with one
                    // field definition lookup per mapped ID.
                    fields[i++] = controller.QueryFieldDefine(fieldId);
                }

                return fields;
            }
        }


        /// <summary>
        /// 检查对象是否为已授权的对象
        /// </summary>
        public Boolean AccessObjectIsAuthorized(HttpRequest httpRequest)
        {
            CheckConfigError();

            var hostAdress = httpRequest.UserHostAddress;

            // A request with no remote address text is treated as not authorized.
            if (hostAdress == null)
                return false;

            // IPAddress.Parse throws FormatException for text that is not an address.
            IPAddress accessObjectIpAddress = IPAddress.Parse(hostAdress);

            return _authorizedObjectIPAddress.Contains(accessObjectIpAddress);
        }


        /// <summary>
        /// 接入数据对象是否允许指定的接入方式
        /// </summary>
        public Boolean AccessModeIsAuthorized(AccessData data, AccessMode mode)
        {
            CheckConfigError();

            Dictionary<AccessMode, Boolean> modes;

            // A data kind with no element in the file is never authorized, while a configured kind
            // always has both mode entries, so the indexer finds PassiveMode and InitiativeMode.
            return _dataAccessModeAuthorization.TryGetValue(data, out modes) ? modes[mode] : false;
        }


        /// <summary>
        /// 配置文件加载保存类
        /// </summary>
        static class AccessConfigLoaderSaver
        {
            //{XML文件的标签
            private const Int32 DefaultSyslogPort = 514;
            private const Boolean DefaultPassiveMode = false;
            private const Boolean DefaultInitiativeMode = false;

            /// <summary>
            /// Table code used when the EntityTable element has no name attribute.
            /// </summary>
            private const String DefaultBaseEntityTableName = "DW";


            /// <summary>
            /// Element and attribute names looked up in the file; XPath matches them
            /// case-sensitively.
            /// </summary>
            private const String XmlTagAccess = "Access";
            private const String XmlTagAccessName = "name";
            private const String XmlTagAccessEnabele = "enable";


            private const String XmlTagAuthorizedClient = "AuthorizedClient";


            private const String XmlTagSyslog = "Syslog";
            private const String XmlTagSyslogIp = "ip";
            private const String XmlTagSyslogPort = "port";


            private const String XmlTagUser = "User";


            private const String XmlTagRole = "Role";


            private const String XmlTagEntity = "Entity";


            private const String XmlTagUserRoleLink = "UserRoleLink";


            private const String XmlTagUserEntityLink = "UserEntityLink";


            private const String XmlTagLog = "Log";


            private const String XmlTagInitiativeMode = "initiativeMode";


            private const String XmlTagPassiveMode = "passiveMode";


            private const String XmlTagEntityTable = "EntityTable";
            private const String XmlTagEntityTbaleName = "name";


            private const String XmlTagFieldMapping = "FieldMapping";
            private const String XmlTagFieldMappingName = "name";
            private const String XmlTagFieldMappingExpression = "exp";


            private const String XmlTagattrMapping = "AttributeMapping";
            private const String XmlTagattrMappingName = "name";
            private const String XmlTagattrMappingExpression = "exp";
            //}


            /// <summary>
            /// 配置文件加载程式
            /// </summary>
            public static void LoadConfigFromFile(AccessConfig accessConfig, String configFilePath)
            {
                // The configured path is treated as a virtual path and mapped onto the web
                // application's physical folder.
                var mappedFilePath = HostingEnvironment.MapPath(configFilePath);

                // A missing file becomes a stored configuration error, so IsEffective is false and
                // construction still completes.
                if (!File.Exists(mappedFilePath))
                    throw new AccessConfigErrorException(accessConfig._ownerAccessService, "配置文件不存在。");


                var fileStream = File.Open(mappedFilePath, FileMode.Open, FileAccess.Read);
                try
                {
                    var xmlDoc = new XmlDocument();
                    // With no resolver, external entities and DTD references in the file are not
                    // fetched.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(fileStream);

                    var accessConfigNode = LoadAccessConfigNode(accessConfig, xmlDoc);
                    LoadAuthorizedClientConfig(accessConfig, accessConfigNode);
                    // This step must follow LoadAuthorizedClientConfig, because it can fall back
                    // to the authorized client addresses loaded there.
                    LoadSyslogConfig(accessConfig, accessConfigNode);
                    LoadDataConfig(accessConfig, accessConfigNode);
                }
                finally
                {
                    fileStream.Close();
                }
            }


            /// <summary>
            /// Finds this service's Access element and applies its enable flag; the returned node
            /// is the root that every later step searches under.
            /// </summary>
            private static XmlNode LoadAccessConfigNode(AccessConfig accessConfig, XmlNode rootNode)
            {
                AccessService ownerAccessService = accessConfig._ownerAccessService;

                // The search spans the whole document and takes the first Access element whose
                // name attribute equals the service's Name.
                var accessConfigNode = rootNode.SelectSingleNode(String.Format("//{0}[@{1}='{2}']", XmlTagAccess, XmlTagAccessName, ownerAccessService.Name));

                if (accessConfigNode == null)
                    throw new AccessConfigErrorException(ownerAccessService, "未能找到配置节点。");

                var enableAttr = accessConfigNode.Attributes[XmlTagAccessEnabele];
                Boolean enabled;

                // Only a parsable true turns the service on; false, a missing attribute or
                // unparsable text leaves IsEnable as it already was.
                if (enableAttr != null && Boolean.TryParse(enableAttr.Value, out enabled))
                {
                    if (enabled)
                        ownerAccessService.IsEnable = true;
                }

                return accessConfigNode;
            }


            private static void LoadAuthorizedClientConfig(AccessConfig accessConfig, XmlNode accessConfigNode)
            {
                AccessService ownerAccessService = accessConfig._ownerAccessService;
                // A ".//" path searches only this service's node, so it picks up entries from
                // this Access section alone.
                var authorizedClients = accessConfigNode.SelectNodes(String.Format(".//{0}", XmlTagAuthorizedClient));

                // At least one AuthorizedClient element is required.
                if (authorizedClients == null || authorizedClients.Count == 0)
                    throw new AccessConfigErrorException(ownerAccessService, "尚未配置接入目标授权IP列表。");

                accessConfig._authorizedObjectIPAddress = new HashSet<IPAddress>();

                for (int i = 0, l = authorizedClients.Count; i < l; i++)
                {
                    IPAddress ipAddress;

                    // Entries whose text does not parse as an address are skipped without error;
                    // one valid entry and one malformed entry give a set of one.
                    if (IPAddress.TryParse(authorizedClients[i].InnerText.ToString(), out ipAddress))
                        accessConfig._authorizedObjectIPAddress.Add(ipAddress);
                }

                // The list is rejected only when no entry parsed at all.
                if (accessConfig._authorizedObjectIPAddress.Count == 0)
                    throw new AccessConfigErrorException(ownerAccessService, "接入目标授权IP列表无效。");
            }


            private static void LoadSyslogConfig(AccessConfig accessConfig, XmlNode accessConfigNode)
            {
                var syslogNodes = accessConfigNode.SelectNodes(String.Format(".//{0}", XmlTagSyslog));

                accessConfig._objectSyslogIPEndPoints = new List<IPEndPoint>();

                // With no Syslog elements, every authorized client address becomes a target on the
                // default port 514.
                if (syslogNodes == null || syslogNodes.Count == 0)
                {
                    LoadDefaultSyslogConfig(accessConfig);
                }
                else
                {
                    var accessService = accessConfig._ownerAccessService;

                    for (int i = 0, l = syslogNodes.Count; i < l; i++)
                    {
                        var syslogNode = syslogNodes[i];
                        var attrs = syslogNode.Attributes;

                        if (attrs == null)
                            throw new AccessConfigErrorException(accessService, "Syslog配置错误，缺少目标IP地址。");

                        var ipAttr = attrs[XmlTagSyslogIp];

                        // Each Syslog element needs an ip attribute, while port is optional.
                        if (ipAttr == null)
                            throw new AccessConfigErrorException(accessService, "Syslog配置错误，缺少目标IP地址。");

                        IPAddress ipAddress;

                        if (IPAddress.TryParse(ipAttr.Value, out ipAddress))
                        {
                            var portAttr = attrs[XmlTagSyslogPort];

                            // A missing port attribute means port 514.
                            if (portAttr == null)
                            {
                                IPEndPoint endpoint = new IPEndPoint(ipAddress, DefaultSyslogPort);
                                accessConfig._objectSyslogIPEndPoints.Add(endpoint);
                            }
                            else
                            {
                                Int32 port;

                                // Any integer passes this parse, but IPEndPoint rejects values
                                // outside 0 to 65535 with an ArgumentOutOfRangeException that
                                // Initialize does not catch.
                                if (Int32.TryParse(portAttr.Value, out port))
                                {
                                    IPEndPoint endpoint = new IPEndPoint(ipAddress, port);
                                    accessConfig._objectSyslogIPEndPoints.Add(endpoint);
                                }
                                else
                                {
                                    throw new AccessConfigErrorException(accessService, "Syslog配置错误，目标端口错误。");
                                }
                            }
                        }
                        else
                        {
                            throw new AccessConfigErrorException(accessService, "Syslog配置错误，目标IP地址错误。");
                        }
                    }
                }
            }


            /// <summary>
            /// 加载默认Syslog配置
            /// </summary>
            private static void LoadDefaultSyslogConfig(AccessConfig accessConfig)
            {
                // Checks the call order from LoadConfigFromFile; it throws a plain
                // ApplicationException, which Initialize does not turn into a stored error.
                if (accessConfig._authorizedObjectIPAddress.Count == 0)
                    throw new ApplicationException("LoadDefaultSyslogConfig方法调用方式错误。");

                foreach (var item in accessConfig._authorizedObjectIPAddress)
                {
                    IPEndPoint endpoint = new IPEndPoint(item, DefaultSyslogPort);
                    accessConfig._objectSyslogIPEndPoints.Add(endpoint);
                }
            }


            private static void LoadDataConfig(AccessConfig accessConfig, XmlNode accessConfigNode)
            {
                // A new dictionary is created for each load, and each of the six data kinds is
                // read once below.
                accessConfig._dataAccessModeAuthorization = new Dictionary<AccessData, Dictionary<AccessMode, Boolean>>();

                LoadDataConfig(accessConfig, accessConfigNode, AccessData.User, XmlTagUser);
                LoadDataConfig(accessConfig, accessConfigNode, AccessData.Role, XmlTagRole);
                LoadDataConfig(accessConfig, accessConfigNode, AccessData.UserRoleLink, XmlTagUserRoleLink);
                LoadDataConfig(accessConfig, accessConfigNode, AccessData.UserEntityLink, XmlTagUserEntityLink);
                LoadDataConfig(accessConfig, accessConfigNode, AccessData.Log, XmlTagLog);

                // Entity settings (table, field mappings and attribute mappings) load only when an
                // Entity element exists; otherwise those fields stay unset.
                if (LoadDataConfig(accessConfig, accessConfigNode, AccessData.BaseEntity, XmlTagEntity))
                {
                    LoadEntityConfig(accessConfig, accessConfigNode);
                }
            }


            /// <summary>
            /// Returns true when the tag exists. Only the first matching node in this service's
            /// node is used.
            /// </summary>
            private static Boolean LoadDataConfig(AccessConfig accessConfig, XmlNode accessConfigNode, AccessData data, String xmlTag)
            {
                XmlNode node = accessConfigNode.SelectSingleNode(String.Format(".//{0}", xmlTag));

                if (node != null)
                {
                    var attrs = node.Attributes;
                    Boolean passiveMode = false;
                    Boolean initiativeMode = false;

                    if (attrs != null)
                    {
                        var passiveAttr = attrs[XmlTagPassiveMode];
                        var initiativeAttr = attrs[XmlTagInitiativeMode];

                        // With neither attribute present, the data kind allows passive mode only;
                        // when one attribute is given the other defaults to false, so
                        // initiativeMode="true" alone yields passive false and initiative true.
                        if (passiveAttr == null && initiativeAttr == null)
                        {
                            passiveMode = true;
                        }
                        else
                        {
                            // Boolean.TryParse accepts true or false in any letter case; any other
                            // text is a configuration error that names the data kind by its title.
                            if (passiveAttr != null && !Boolean.TryParse(passiveAttr.Value, out passiveMode))
                                throw new AccessConfigErrorException(accessConfig._ownerAccessService, data + "被动接入方式配置错误。");

                            if (initiativeAttr != null && !Boolean.TryParse(initiativeAttr.Value, out initiativeMode))
                                throw new AccessConfigErrorException(accessConfig._ownerAccessService, data + "主动接入方式配置错误。");
                        }
                    }
                    else
                    {
                        // A node without an attribute collection is handled like one with no mode
                        // attributes: passive only.
                        passiveMode = true;
                    }

                    var modes = new Dictionary<AccessMode, bool>(2);
                    modes.Add(AccessMode.PassiveMode, passiveMode);
                    modes.Add(AccessMode.InitiativeMode, initiativeMode);
                    // Add would throw on a repeated key, which cannot happen because each kind is
                    // loaded once into the new dictionary.
                    accessConfig._dataAccessModeAuthorization.Add(data, modes);

                    return true;
                }

                return false;
            }


            private static void LoadEntityConfig(AccessConfig accessConfig, XmlNode accessConfigNode)
            {
                AccessService ownerAccessService = accessConfig._ownerAccessService;

                // An EntityTable element is mandatory once an Entity element is present.
                var entityTableNode = accessConfigNode.SelectSingleNode(String.Format(".//{0}", XmlTagEntityTable));

                if (entityTableNode == null)
                    throw new AccessConfigErrorException(ownerAccessService, "尚未配置基础实体表名。");

                String entityTableName = DefaultBaseEntityTableName;

                if (entityTableNode.Attributes != null)
                {
                    var tableNameAttr = entityTableNode.Attributes[XmlTagEntityTbaleName];

                    if (tableNameAttr != null)
                    {
                        // A missing name attribute keeps the default DW, but a name attribute that
                        // is present and empty is rejected.
                        entityTableName = tableNameAttr.Value;

                        if (String.IsNullOrEmpty(entityTableName))
                            throw new AccessConfigErrorException(ownerAccessService, "基础实体表名无效。");
                    }
                }

                IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                TableDefine entityTable = controller.QueryTableDefineByCode(entityTableName);

                // The table must exist in the runtime definitions and be a data table; otherwise
                // the configured name is rejected.
                if (entityTable == null || entityTable.Kind != TableKind.TABLEKIND_DATA)
                    throw new AccessConfigErrorException(ownerAccessService, "基础实体表" + entityTableName + "不存在。");

                // The name is stored only after validation passes.
                accessConfig._baseEntityTableName = entityTableName;

                // The search covers all descendants of this service's node, so FieldMapping
                // elements may sit anywhere inside it.
                var fieldMappingNodes = accessConfigNode.SelectNodes(String.Format(".//{0}", XmlTagFieldMapping));

                if (fieldMappingNodes == null || fieldMappingNodes.Count == 0)
                    throw new AccessConfigErrorException(ownerAccessService, "尚未配置实体指标映射。");

                accessConfig._baseEntityFieldMapping = new Dictionary<Int32, String>();

                for (int i = 0, l = fieldMappingNodes.Count; i < l; i++)
                {
                    var fieldMappringNode = fieldMappingNodes[i];
                    var attrs = fieldMappringNode.Attributes;

                    if (attrs == null)
                        throw new AccessConfigErrorException(ownerAccessService, "实体指标映射缺少必要属性。");

                    var fieldNameAttr = attrs[XmlTagFieldMappingName];

                    if (fieldNameAttr == null)
                        throw new AccessConfigErrorException(ownerAccessService, "实体指标映射缺少指标名称属性。");

                    String fieldName = fieldNameAttr.Value;

                    if (String.IsNullOrEmpty(fieldName))
                        throw new AccessConfigErrorException(ownerAccessService, "实体指标映射缺少指标名称属性。");

                    var fieldExpressionAttr = attrs[XmlTagFieldMappingExpression];

                    if (fieldExpressionAttr == null)
                        throw new AccessConfigErrorException(ownerAccessService, "实体指标映射缺少指标表达式属性。");

                    String fieldExpression = fieldExpressionAttr.Value;

                    // Both name and exp must be present and non-empty, and each missing part gets
                    // its own error message.
                    if (String.IsNullOrEmpty(fieldExpression))
                        throw new AccessConfigErrorException(ownerAccessService, "实体指标映射缺少指标表达式属性。");

                    // The name is a field code resolved inside the chosen table, and the mapping
                    // is keyed by the resulting field ID.
                    FieldDefine fieldInTable = controller.QueryFieldByCodeInTable(fieldName, entityTable.ID);

                    if (fieldInTable == null)
                        throw new AccessConfigErrorException(ownerAccessService, "实体指标" + fieldName + "不存在。");

                    // Indexer assignment means a later mapping for the same field replaces the
                    // earlier one instead of failing.
                    accessConfig._baseEntityFieldMapping[fieldInTable.ID] = fieldExpression;
                }

                var attrMappingNodes = accessConfigNode.SelectNodes(String.Format(".//{0}", XmlTagattrMapping));

                // Attribute mappings are required as well, but their names are not checked against
                // any table.
                if (attrMappingNodes == null || attrMappingNodes.Count == 0)
                    throw new AccessConfigErrorException(ownerAccessService, "尚未配置实体属性映射。");

                accessConfig._baseEntityAttrMapping = new Dictionary<string, string>();

                for (int i = 0, l = attrMappingNodes.Count; i < l; i++)
                {
                    var attrMappringNode = attrMappingNodes[i];
                    var attrs = attrMappringNode.Attributes;

                    if (attrs == null)
                        throw new AccessConfigErrorException(ownerAccessService, "实体属性映射缺少必要属性。");

                    var fieldNameAttr = attrs[XmlTagattrMappingName];

                    if (fieldNameAttr == null)
                        throw new AccessConfigErrorException(ownerAccessService, "实体属性映射缺少指标名称属性。");

                    String fieldName = fieldNameAttr.Value;

                    if (String.IsNullOrEmpty(fieldName))
                        throw new AccessConfigErrorException(ownerAccessService, "实体属性映射缺少指标名称属性。");

                    var fieldExpressionAttr = attrs[XmlTagattrMappingExpression];

                    if (fieldExpressionAttr == null)
                        throw new AccessConfigErrorException(ownerAccessService, "实体属性映射缺少指标表达式属性。");

                    String fieldExpression = fieldExpressionAttr.Value;

                    if (String.IsNullOrEmpty(fieldExpression))
                        throw new AccessConfigErrorException(ownerAccessService, "实体属性映射缺少指标表达式属性。");

                    // Keyed by the name text, so a repeated name keeps its last exp.
                    accessConfig._baseEntityAttrMapping[fieldName] = fieldExpression;
                }
            }
        }
    }
}
