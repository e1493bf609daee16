/*
 * Loads the final-accounts audit configuration XML into one process-wide instance and exposes its
 * sections as dictionaries and lists. GetInstace creates that instance lazily under a lock, and
 * ResetInstance rebuilds it so the file is read again. The private constructor parses only when
 * the final-accounts service reports that business as active; otherwise every section stays null.
 * InitAllParas creates empty collections, finds and loads the file, then fills each section from
 * its element under root, mostly turning attribute names into keys and comma-separated attribute
 * values into lists. Order matters: AuditGlobal must be read before audit items because the task
 * sign comes from it. Audit items, tables and forms must all be read before AuditGridHelper is
 * built from them, since it supplies the ChushiOrmFields, write-back and error maps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CaltaFen.ROL.Definitions;
using System.Web;

namespace CaltaFen.ROL.BLL.FinalAccountsAudit
{
    public class FinalAccountsParasHelper
    {
        #region 变量区域

        /// <summary>
        /// The shared instance; written by GetInstace and ResetInstance under _lockHelp, and also
        /// read by GetInstace outside the lock.
        /// </summary>
        private static FinalAccountsParasHelper _finalAccountsParasHelper;
        private Dictionary<string, string> _chuShiOrmRole;

        private Dictionary<string, string> _workFlowNode;
        private Dictionary<string, string> _workNodeStateOrmFields;

        private Dictionary<string, string> _auditTableInfos;
        private Dictionary<string, List<string>> _finacePostOrmChuShi;
        private Dictionary<string, List<string>> _chushiOrmFields;
        private Dictionary<string, List<string>> _auditInfoFields;
        private Dictionary<string, List<string>> _formInfos;
        private Dictionary<string, List<string>> _hideForms;
        private Dictionary<string, Dictionary<string, string>> _auditItemsOrmErrors;
        private Dictionary<string, Dictionary<string, List<string>>> _modelOrmWriteBackFields;
        private Dictionary<string, List<string>> _uploadCtrlWithErrorCheckExplain;
        private Dictionary<string, List<string>> _paramForWordExport;
        private Dictionary<string, string> _auditOrmDialog;
        private Dictionary<string, string> _chushiInfo;
        /// <summary>
        /// Distinct shsx attribute values of the AuditItems children, in document order; a repeated
        /// shsx is kept once.
        /// </summary>
        private List<string> _shsx;
        private FormDefine _shjlzbDefine;
        /// <summary>
        /// Built near the end of InitAllParas; its ChushiOrmFields, ModelOrmWriteBackFields and
        /// AuditItemsOrmErrors replace the empty dictionaries made by InitDictionaries.
        /// </summary>
        private AuditGridHelper _auditGridHelper;
        /// <summary>
        /// Attributes of the AuditGlobal element, read through QueryModalGroup and AuditTaskSign.
        /// </summary>
        private Dictionary<string, string> _auditGlobal;
        /// <summary>
        /// 审核项可跳转到的查询窗口集合
        /// </summary>
        private Dictionary<string, string> _writeBackItem;
        private Dictionary<string, string> _titleMapping;
        /// <summary>
        /// Per-shsx data range, filled only for audit items that declare a module attribute.
        /// </summary>
        private Dictionary<string, AuditRanges> _auditRanges;
        private Dictionary<string, List<string>> _editModalTableOrmFields;
        /// <summary>
        /// Per-shsx list of passValue entries, or null when that attribute is absent or empty;
        /// every processed shsx gets a key.
        /// </summary>
        private Dictionary<string, List<string>> _auditItemOrmPassValues;
        /// <summary>
        /// SubAuditForms child element name mapped to the distinct first-attribute values of its
        /// own children.
        /// </summary>
        private Dictionary<string, List<string>> _subFormOrmAuditItems;
        /// <summary>
        /// Merged into _chushiOrmFields after AuditGridHelper has supplied it.
        /// </summary>
        private Dictionary<string, List<string>> _extendChushiOrmFields;

        /// <summary>
        /// Guards creation and replacement of the shared instance.
        /// </summary>
        private static object _lockHelp = new object();
        /// <summary>
        /// Module names whose audit items get a _writeBackItem entry; any other module value only
        /// gets a dialog mapping and a range.
        /// </summary>
        private readonly string[] _writeBackModules = new string[] { ParaConst.Model_WholeTablesCheck
                                                                   , ParaConst.Model_OrganizationCheck
                                                                   , ParaConst.Model_FormulaCheck
                                                                   , ParaConst.Model_Query};
        #endregion

        #region 属性区域

        /// <summary>
        /// 表单和表单明细数据角色数据库字段列表
        /// </summary>
        public Dictionary<string, string> ChuShiOrmRole
        {
            // Like the other section properties, returns the field itself, so callers share the
            // loaded collection; null when the constructor skipped loading.
            get
            {
                return _chuShiOrmRole;
            }
        }

        /// <summary>
        /// 工作流节点
        /// </summary>
        public Dictionary<string, string> WorkFlowNode
        {
            get
            {
                return _workFlowNode;
            }
        }

        /// <summary>
        /// 工作状态数据库字段列表
        /// </summary>
        public Dictionary<string, string> WorkNodeStateOrmFields
        {
            get
            {
                return _workNodeStateOrmFields;
            }
        }

        /// <summary>
        /// Attributes of the tables element; its SHJLB entry names the table used to find
        /// ShjlzbDefine.
        /// </summary>
        public Dictionary<string, string> AuditTableInfos
        {
            get
            {
                return _auditTableInfos;
            }
        }

        /// <summary>
        /// Forms element attributes, each split on commas; GetShjlzbDefine uses only the first code
        /// under SHJLZB.
        /// </summary>
        public Dictionary<string, List<string>> FormInfos
        {
            get
            {
                return _formInfos;
            }
        }

        public Dictionary<string, List<string>> HideForms
        {
            get
            {
                return _hideForms;
            }
        }

        /// <summary>
        /// Child elements of ChushiOrmFieldsInFinacePost keyed by element name, each holding its
        /// fields attribute split on commas, or null.
        /// </summary>
        public Dictionary<string, List<string>> FinacePostOrmChuShi
        {
            get
            {
                return _finacePostOrmChuShi;
            }
        }

        /// <summary>
        /// Taken from AuditGridHelper and then extended with ExtendChushiOrmFields by
        /// MergeDictionary.
        /// </summary>
        public Dictionary<string, List<string>> ChushiOrmFields
        {
            get
            {
                return _chushiOrmFields;
            }
        }

        public Dictionary<string, List<string>> AuditInfoFields
        {
            get
            {
                return _auditInfoFields;
            }
        }

        /// <summary>
        /// Supplied by AuditGridHelper; stays as the empty dictionary from InitDictionaries when
        /// the file is not found.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> AuditItemsOrmErrors
        {
            get
            {
                return _auditItemsOrmErrors;
            }
        }

        public Dictionary<string, Dictionary<string, List<string>>> ModelOrmWriteBackFields
        {
            get
            {
                return _modelOrmWriteBackFields;
            }
        }

        public Dictionary<string, List<string>> UploadCtrlWithErrorCheckExplain
        {
            get
            {
                return _uploadCtrlWithErrorCheckExplain;
            }
        }

        /// <summary>
        /// 生成word相关参数
        /// </summary>
        public Dictionary<string, List<string>> ParamForWordExport
        {
            get
            {
                return _paramForWordExport;
            }
        }

        /// <summary>
        /// shsx mapped to the module attribute, only for audit items that declare a module.
        /// </summary>
        public Dictionary<string, string> AuditOrmDialog
        {
            get
            {
                return _auditOrmDialog;
            }
        }

        public Dictionary<string, string> ChushiInfo
        {
            get
            {
                return _chushiInfo;
            }
        }

        /// <summary>
        /// Audit item shsx codes in configuration order.
        /// </summary>
        public List<string> Shsx
        {
            get
            {
                return _shsx;
            }
        }

        /// <summary>
        /// Form whose tables include the SHJLB table; null if none is found or the sections are
        /// absent.
        /// </summary>
        public FormDefine ShjlzbDefine
        {
            get
            {
                return _shjlzbDefine;
            }
        }

        /// <summary>
        /// Value of the QueryModalGroup attribute of AuditGlobal, or null when that attribute or
        /// the whole section is absent.
        /// </summary>
        public string QueryModalGroup
        {
            get
            {
                string ModalGroupTreeOption = string.Empty;
                if (_auditGlobal != null && _auditGlobal.TryGetValue(ParaConst.QueryModalGroup, out ModalGroupTreeOption))
                {
                    return ModalGroupTreeOption;
                }
                return null;
            }
        }
        /// <summary>
        /// Value of the TaskSign attribute of AuditGlobal; InitAuditItemsParas needs it, so
        /// AuditGlobal is loaded before the audit items.
        /// </summary>
        public string AuditTaskSign
        {
            get
            {
                string taskSign = string.Empty;
                if (_auditGlobal != null && _auditGlobal.TryGetValue(ParaConst.AuditTaskSign, out taskSign))
                {
                    return taskSign;
                }
                return null;
            }
        }

        /// <summary>
        /// Filled by InitAuditRanges, one entry per audit item with a module.
        /// </summary>
        public Dictionary<string, AuditRanges> AuditRanges
        {
            get
            {
                return _auditRanges;
            }
        }

        /// <summary>
        /// shsx mapped to realTitle for audit items that set realTitle.
        /// </summary>
        public Dictionary<string, string> TitleMapping
        {
            get
            {
                return _titleMapping;
            }
        }

        /// <summary>
        /// Table code mapped to the editable field list parsed from CanEditModalTables; a null list
        /// means no fields were given in brackets.
        /// </summary>
        public Dictionary<string, List<string>> EditModalTableOrmFields
        {
            get
            {
                return _editModalTableOrmFields;
            }
        }

        public Dictionary<string, List<string>> AuditItemOrmPassValues
        {
            get
            {
                return _auditItemOrmPassValues;
            }
        }

        public Dictionary<string, List<string>> SubFormOrmAuditItems
        {
            get
            {
                return _subFormOrmAuditItems;
            }
        }
        #endregion

        #region 方法区域

        #region 初始化变量相关

        /// <summary>
        /// Private, so instances come only from GetInstace and ResetInstance.
        /// </summary>
        private FinalAccountsParasHelper()
        {
            // When the service reports another business, nothing is loaded: collection properties
            // return null, and so do QueryModalGroup and AuditTaskSign.
            if (FinalAccountsFactory.GetServiceForFinalAccounts().IsFinalAccountBusiness())
            {
                InitAllParas();
            }
        }

        /// <summary>
        /// 初始化变量入口
        /// </summary>
        private void InitAllParas()
        {
            try
            {
                // Collections are created before the file is read, so a file that cannot be found
                // leaves empty collections rather than nulls.
                InitDictionaries();
                XmlDocument xmlDocument = GetXmlDocument();
                if (xmlDocument == null)
                {
                    return;
                }
                InitParas_SubAuditForms(xmlDocument);
                InitParasForNode(xmlDocument, "//root//WorkFlow", _workFlowNode);
                InitParasForNode(xmlDocument, "//root//tables", _auditTableInfos);
                InitParasForNode(xmlDocument, "//root//Roles", _chuShiOrmRole);
                InitParasForNode(xmlDocument, "//root//workNodeStateOrmFields", _workNodeStateOrmFields);
                InitParasForNode(xmlDocument, "//root//Forms", _formInfos);
                InitParasForNode(xmlDocument, "//root//HideForms", _hideForms);
                InitParasForNode(xmlDocument, "//root//AuditInfo", _auditInfoFields);
                InitParasForNode(xmlDocument, "//root//ExtendChushiOrmFields", _extendChushiOrmFields);
                // string.Format with no arguments returns the path unchanged.
                InitParasForNode(xmlDocument, string.Format("//root//UploadCtrlWithErrorCheckExplain", new object[0]), _uploadCtrlWithErrorCheckExplain);
                InitParasForNode(xmlDocument, string.Format("//root//WordExport", new object[0]), _paramForWordExport);
                //处室相关无专用部分需要增加
                InitParasForNode(xmlDocument, "//root//ChushiInfo", _chushiInfo);
                InitParasForChildNodes(xmlDocument, "//root//ChushiOrmFieldsInFinacePost", _finacePostOrmChuShi);
                // Must run before the next call, which reads the task sign through AuditTaskSign;
                // if it ran later, the sign would still be null when the audit items are parsed.
                InitParasForNode(xmlDocument, "//root//AuditGlobal", _auditGlobal);
                InitAuditItemsParas(xmlDocument, AuditTaskSign);
                // Needs the tables and Forms sections loaded above.
                _shjlzbDefine = GetShjlzbDefine(_auditTableInfos, _formInfos);
                // Needs _shsx and _writeBackItem, which InitAuditItemsParas fills, so it must come
                // after that call.
                _auditGridHelper = new AuditGridHelper(Shsx, _chushiInfo, _writeBackItem, _shjlzbDefine);
                _chushiOrmFields = _auditGridHelper.ChushiOrmFields;
                // Example: the helper gives {A:[x]} and ExtendChushiOrmFields gives {A:[x,y],
                // B:[z]}; the result is {A:[x,y], B:[z]}.
                MergeDictionary(_extendChushiOrmFields, ref _chushiOrmFields);//两个字典，相同key的value合并
                _modelOrmWriteBackFields = _auditGridHelper.ModelOrmWriteBackFields;
                _auditItemsOrmErrors = _auditGridHelper.AuditItemsOrmErrors;
                // Fills the field's dictionary in place.
                InitEditModalTables(xmlDocument, "//root//CanEditModalTables", _editModalTableOrmFields);
            }
            catch (Exception ex)
            {
                // Any parse or lookup failure, including one raised inside the definition managers
                // called above, is rethrown as a plain Exception whose message names the
                // configuration file and carries the original message.
                throw new Exception(string.Format("FinalAccountsAudit.xml配置文件解析错误：{0}", ex.Message));
            }

        }


        /// <summary>
        /// 初始化各种字典
        /// </summary>
        private void InitDictionaries()
        {
            _workFlowNode = new Dictionary<string, string>();
            _chuShiOrmRole = new Dictionary<string, string>();
            _workNodeStateOrmFields = new Dictionary<string, string>();
            _chushiOrmFields = new Dictionary<string, List<string>>();
            _finacePostOrmChuShi = new Dictionary<string, List<string>>();
            _modelOrmWriteBackFields = new Dictionary<string, Dictionary<string, List<string>>>();
            _auditItemsOrmErrors = new Dictionary<string, Dictionary<string, string>>();
            _auditInfoFields = new Dictionary<string, List<string>>();
            _auditTableInfos = new Dictionary<string, string>();
            _formInfos = new Dictionary<string, List<string>>();
            _hideForms = new Dictionary<string, List<string>>();
            _uploadCtrlWithErrorCheckExplain = new Dictionary<string, List<string>>();
            _auditOrmDialog = new Dictionary<string, string>();
            _paramForWordExport = new Dictionary<string, List<string>>();
            _chushiInfo = new Dictionary<string, string>();
            _shsx = new List<string>();
            _auditGlobal = new Dictionary<string, string>();
            _writeBackItem = new Dictionary<string, string>();
            _titleMapping = new Dictionary<string, string>();
            _auditRanges = new Dictionary<string, AuditRanges>();
            _editModalTableOrmFields = new Dictionary<string, List<string>>();
            _auditItemOrmPassValues = new Dictionary<string, List<string>>();
            _subFormOrmAuditItems = new Dictionary<string, List<string>>();
            _extendChushiOrmFields = new Dictionary<string, List<string>>();

        }

        /// <summary>
        /// 初始化审核项配置
        /// </summary>
        /// <param name="xmlDocument"></param>
        private void InitAuditItemsParas(XmlDocument xmlDocument, string taskSign)
        {
            // Each child of AuditItems describes one audit item keyed by its shsx attribute.
            XmlNode node = xmlDocument.SelectSingleNode("//root//AuditItems");
            if (node == null || !node.HasChildNodes)
            {
                return;
            }
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode subNode = node.ChildNodes[i];

                if (subNode != null && subNode.Attributes.Count >= 1)
                {
                    XmlNode shsxNode = subNode.Attributes.GetNamedItem("shsx");

                    // Only the first item with a given shsx is processed; a later duplicate is
                    // skipped whole, which also keeps the Add calls below from meeting a repeated
                    // key.
                    if (shsxNode != null && !_shsx.Contains(shsxNode.Value))
                    {
                        _shsx.Add(shsxNode.Value);

                        XmlNode passValueNode = subNode.Attributes.GetNamedItem("passValue");
                        // passValue is split on commas, so "1,2" gives ["1","2"]; an absent or
                        // empty attribute still records the shsx, with a null list.
                        if (passValueNode != null&&!string.IsNullOrEmpty(passValueNode.Value))
                        {
                            //审核项复核标记
                            var passValues = GetNodeItems("passValue", subNode);
                            _auditItemOrmPassValues.Add(shsxNode.Value, passValues);
                        }
                        else
                        {
                            _auditItemOrmPassValues.Add(shsxNode.Value, null);
                        }
                        //审核项跳转子窗口
                        XmlNode moduleNode = subNode.Attributes.GetNamedItem("module");
                        XmlNode realTitleNode = subNode.Attributes.GetNamedItem("realTitle");
                        XmlNode auditRangesNode = subNode.Attributes.GetNamedItem("auditRanges");

                        // Without a module the item gets no dialog, range or write-back entry,
                        // only a possible title mapping.
                        if (moduleNode != null)
                        {
                            _auditOrmDialog.Add(shsxNode.Value, moduleNode.Value);
                            string ranges = auditRangesNode == null ? null : auditRangesNode.Value;
                            InitAuditRanges(shsxNode.Value, ranges);
                            if (_writeBackModules.Contains(moduleNode.Value))
                            {
                                // For a formula check, realTitle (or shsx when it is absent) is
                                // looked up as a formula scheme title of the task; the entry is
                                // added only when a scheme matches, with a value shaped like
                                // TaskSign_SchemeTitle.
                                if (moduleNode.Value == ParaConst.Model_FormulaCheck)
                                {
                                    string formulaSchemeTitle = realTitleNode == null ? shsxNode.Value : realTitleNode.Value;
                                    string formulaSchemeCode = GetFormulaSchemeSign(formulaSchemeTitle, taskSign);
                                    if (formulaSchemeCode != null)
                                    {
                                        _writeBackItem.Add(shsxNode.Value, formulaSchemeCode);
                                    }
                                }
                                else if (moduleNode.Value == ParaConst.Model_Query)
                                {
                                    // Query items store the scheme name itself, realTitle first
                                    // and shsx as fallback.
                                    string querySchemeName = realTitleNode == null ? shsxNode.Value : realTitleNode.Value;
                                    _writeBackItem.Add(shsxNode.Value, querySchemeName);
                                }
                                else
                                {
                                    // IntegrityCheck and EntityCheckUp items store the module
                                    // name.
                                    _writeBackItem.Add(shsxNode.Value, moduleNode.Value);
                                }
                            }
                        }
                        if (realTitleNode != null)
                        {
                            _titleMapping.Add(shsxNode.Value, realTitleNode.Value);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 初始化审核项可编辑表样的数据范围
        /// </summary>
        /// <param name="shsx">审核项code</param>
        /// <param name="rangeValue">审核项范围值</param>
        private void InitAuditRanges(string shsx, string rangeValue)
        {
            // "0" gives CurEntity and "1" gives CurEntityWithDirChildren; any other value such as
            // "2", as well as null or empty, gives CurEntityWithAllChildren.
            if (!String.IsNullOrEmpty(rangeValue))
            {
                switch (rangeValue)
                {
                    case "0":
                        _auditRanges.Add(shsx, FinalAccountsAudit.AuditRanges.CurEntity);
                        break;
                    case "1":
                        _auditRanges.Add(shsx, FinalAccountsAudit.AuditRanges.CurEntityWithDirChildren);
                        break;
                    default:
                        _auditRanges.Add(shsx, FinalAccountsAudit.AuditRanges.CurEntityWithAllChildren);
                        break;
                }
            }
            else
            {
                _auditRanges.Add(shsx, FinalAccountsAudit.AuditRanges.CurEntityWithAllChildren);
            }
        }

        /// <summary>
        /// 初始化各形态下的变量
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="nodePath"></param>
        /// <param name="paraDic"></param>
        private void InitParasForNode(XmlDocument xmlDocument, string nodePath, Dictionary<string, string> paraDic)
        {
            // Reads only the first node matching nodePath; a node that is absent or has no
            // attributes leaves the dictionary untouched.
            XmlNode node = xmlDocument.SelectSingleNode(nodePath);
            if (node == null || node.Attributes.Count < 1)
            {
                return;
            }
            if (paraDic == null)
            {
                paraDic = new Dictionary<string, string>();
            }
            for (int i = 0; i < node.Attributes.Count; i++)
            {
                XmlAttribute item = node.Attributes[i];
                if (item != null)
                {
                    // Each attribute name becomes a key holding its raw value, e.g. <WorkFlow
                    // a="1"/> adds a -> "1"; an existing key is overwritten.
                    paraDic[item.Name] = item.Value;
                }
            }
        }

        /// <summary>
        /// Same as the string overload, but each value has tabs and line breaks removed and is
        /// split on commas, so f="A,B" gives f -&gt; [A, B], and an empty value gives a null list.
        /// </summary>
        private void InitParasForNode(XmlDocument xmlDocument, string nodePath, Dictionary<string, List<string>> paraDic)
        {
            XmlNode node = xmlDocument.SelectSingleNode(nodePath);
            if (node == null || node.Attributes.Count < 1)
            {
                return;
            }
            if (paraDic == null)
            {
                paraDic = new Dictionary<string, List<string>>();
            }
            for (int i = 0; i < node.Attributes.Count; i++)
            {
                XmlAttribute item = node.Attributes[i];
                if (item != null)
                {
                    List<string> fields = GetNodeItems(item.Name, node);

                    paraDic[item.Name] = fields;
                }
            }

        }

        /// <summary>
        /// Maps each child element name to its fields attribute split on commas; a child with no
        /// attributes, or without a fields attribute, maps to null, and a repeated name keeps the
        /// last child.
        /// </summary>
        private void InitParasForChildNodes(XmlDocument xmlDocument, string nodePath, Dictionary<string, List<string>> paraDic)
        {
            XmlNode node = xmlDocument.SelectSingleNode(nodePath);
            if (node == null || !node.HasChildNodes)
            {
                return;
            }
            if (paraDic == null)
            {
                paraDic = new Dictionary<string, List<string>>();
            }
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if (childNode != null)
                {
                    if (childNode.Attributes.Count == 0)
                    {
                        paraDic[childNode.Name] = null;
                    }
                    else
                    {
                        List<string> fields = GetNodeItems("fields", childNode);
                        paraDic[childNode.Name] = fields;
                    }
                }
            }
        }

        //ModelOrmWriteBackFields
        private void InitParas_modelOrmWriteBackFields(XmlDocument xmlDocument)
        {
            // Each WriteBackModels child maps to a dictionary holding its YJYSDW, ZGYWC and GKC
            // attributes split on commas, with null for any attribute it lacks.
            XmlNode node = xmlDocument.SelectSingleNode("//root//WriteBackModels");
            if (node == null || !node.HasChildNodes)
            {
                return;
            }
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                var dwyscjFields = GetNodeItems("YJYSDW", childNode);
                var zgywcFields = GetNodeItems("ZGYWC", childNode);
                var gkcFields = GetNodeItems("GKC", childNode);
                Dictionary<string, List<string>> modelParas = new Dictionary<string, List<string>>();
                modelParas.Add("YJYSDW", dwyscjFields);
                modelParas.Add("ZGYWC", zgywcFields);
                modelParas.Add("GKC", gkcFields);

                // Keyed by child element name; a repeated name keeps the last child.
                _modelOrmWriteBackFields[childNode.Name] = modelParas;
            }
        }

        /// <summary>
        /// For each child with at least two attributes, the first attribute's value becomes the key
        /// and the second's the value; attribute names are ignored, so their order in the XML
        /// decides which is which.
        /// </summary>
        private void InitParasForItemNode(XmlDocument xmlDocument, string nodePath, Dictionary<string, string> paraDic)
        {
            XmlNode node = xmlDocument.SelectSingleNode(nodePath);
            if (node == null || !node.HasChildNodes)
            {
                return;
            }
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];

                if (childNode != null && childNode.Attributes.Count >= 2)
                {

                    paraDic[childNode.Attributes[0].Value] = childNode.Attributes[1].Value;

                }
            }
        }

        /// <summary>
        /// 获取可编辑表
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="nodePath"></param>
        /// <param name="paraDic"></param>
        private void InitEditModalTables(XmlDocument xmlDocument, string nodePath, Dictionary<string, List<string>> paraDic)
        {
            // The node's attributes are read into a scratch dictionary, and only the one named
            // value is used.
            Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
            InitParasForNode(xmlDocument, nodePath, dictionary);
            List<string> valueList = null;
            if (!dictionary.TryGetValue("value", out valueList) || valueList == null)
            {
                return;
            }
            List<string> fields;
            string tableCode;
            // GetNodeItems has already split on commas, so each entry is one table such as
            // T1[f1;f2]; that is why fields inside the brackets are separated by semicolons.
            foreach (string value in valueList)
            {
                tableCode = SplitTableAndFields(value, out fields);
                if (!string.IsNullOrEmpty(tableCode))
                {
                    // A later entry for the same table replaces the earlier one.
                    paraDic[tableCode] = fields;
                }
            }
        }

        private void InitParas_SubAuditForms(XmlDocument xmlDocument)
        {
            XmlNode node = xmlDocument.SelectSingleNode("//root//SubAuditForms");
            if (node == null || !node.HasChildNodes)
            {
                return;
            }
            // Each child maps to the distinct first-attribute values of its own children, so
            // values a, a and b give [a, b]; a child whose list stays empty is not stored.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                List<string> fields = new List<string>();
                if (childNode != null && childNode.ChildNodes.Count != 0)
                {
                    for (int j = 0; j < childNode.ChildNodes.Count; j++)
                    {
                        var item = childNode.ChildNodes[j];
                        // Attributes is null for non-element nodes such as text, so those nodes
                        // are skipped.
                        if (item.Attributes != null && !fields.Contains(item.Attributes[0].Value))
                        {
                            fields.Add(item.Attributes[0].Value);
                        }
                    }
                    if (fields.Count != 0)
                    {
                        _subFormOrmAuditItems[childNode.Name] = fields;
                    }
                }

            }
        }
        /// <summary>
        /// 获取XML配置文档
        /// </summary>
        /// <returns></returns>
        private XmlDocument GetXmlDocument()
        {
            XmlDocument xmlDocument = new XmlDocument();
            string filePath = GetFilePath();

            // A file that cannot be found yields null, which makes InitAllParas stop after
            // creating empty collections.
            if (String.IsNullOrEmpty(filePath))
            {
                return null;
            }
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;//忽略注释
            // Comments are dropped at read time, so they never show up as child nodes in the loops
            // that walk ChildNodes.
            XmlReader reader = XmlReader.Create(filePath, settings);

            xmlDocument.Load(reader);
            return xmlDocument;
        }

        /// <summary>
        /// 获取XML配置文档路径
        /// </summary>
        /// <returns></returns>
        private string GetFilePath()
        {
            string xmlPath;
            // Inside a web request, the app-relative path is resolved by MapPath.
            if (HttpContext.Current != null)
            {
                xmlPath = HttpContext.Current.Request.MapPath(ParaConst.FilePath);
                if (!File.Exists(xmlPath))
                {
                    return null;
                }
            }
            else
            {
                // Outside a request, ~/ is removed and the rest is appended to the application
                // base directory, giving the base directory followed by
                // WebConfig/FinalAccountsAudit.xml.
                xmlPath = ParaConst.FilePath.Replace("~/", "");
                xmlPath = AppDomain.CurrentDomain.BaseDirectory + xmlPath;
                if (!File.Exists(xmlPath))
                {
                    return null;
                }
            }
            return xmlPath;
        }

        /// <summary>
        /// 根据节点名获取节点内的内容
        /// </summary>
        /// <param name="attrName">属性名称</param>
        /// <param name="node">属性所在节点</param>
        /// <returns></returns>
        private List<string> GetNodeItems(string attrName, XmlNode node)
        {
            // Returns null when the attribute is absent or its value is empty.
            XmlNode yjysdwNode = node.Attributes.GetNamedItem(attrName);
            if (yjysdwNode == null)
            {
                return null;
            }
            string strYjysdwCode = EscapeString(yjysdwNode.Value);
            if (strYjysdwCode == null)
            {
                return null;
            }

            // Split keeps spaces and empty pieces, so "a, b," gives ["a", " b", ""]; the result
            // always has at least one element.
            return strYjysdwCode.Split(new char[] { ',' }).ToList();
        }
        /// <summary>
        /// 根据tablename[field1;field2]获取表名和字段名
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        private string SplitTableAndFields(string sourceStr, out List<string> fields)
        {
            // "T1[f1;f2]" returns T1 with [f1, f2]; "T1" or "T1[]" returns T1 with null fields,
            // because empty pieces are removed before counting; pieces after the second are
            // ignored.
            fields = null;
            if (string.IsNullOrEmpty(sourceStr))
            {
                return null;
            }
            string[] strArray = sourceStr.Split(new char[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArray == null || strArray.Length == 0)
            {
                return null;
            }
            if (strArray.Length == 1)
            {
                return strArray[0];
            }
            fields = SplitCommenStr(strArray[1]);
            return strArray[0];
        }

        /// <summary>
        /// 按';'号分割字符串，若字符串为空则返回null
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <returns></returns>
        private List<string> SplitCommenStr(string sourceStr)
        {
            if (string.IsNullOrEmpty(sourceStr))
            {
                return null;
            }
            // Empty pieces are dropped, so "a;;b" gives [a, b] and ";" gives null.
            var items = sourceStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (items.Count == 0)
            {
                return null;
            }
            return items;
        }
        /// <summary>
        /// 替换掉常见的转义字符
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <returns></returns>
        private string EscapeString(string sourceStr)
        {
            string targetStr = null;
            if (!string.IsNullOrEmpty(sourceStr))
            {
                // Only CR, LF and tab are removed and spaces remain; null or empty input returns
                // null, which GetNodeItems turns into a null list.
                targetStr = sourceStr.Replace("\r", "").Replace("\n", "").Replace("\t", "");
            }
            return targetStr;
        }

        /// <summary>
        /// 获取审核记录主表sheet定义
        /// </summary>
        /// <param name="auditTableInfos"></param>
        /// <param name="formInfos"></param>
        /// <returns></returns>
        private FormDefine GetShjlzbDefine(Dictionary<string, string> auditTableInfos, Dictionary<string, List<string>> formInfos)
        {
            List<string> formCodeList = null;
            string tableCodeTemp = string.Empty;
            IDataDefinitionsRuntimeController dataDefineController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // Needs the SHJLB entry of the tables section and the SHJLZB list of the Forms
            // section; if either is absent, there is no record form.
            if (auditTableInfos == null
                || !auditTableInfos.TryGetValue(ParaConst.SHJLB, out tableCodeTemp))
            {
                return null;
            }
            if (formInfos == null
                || !formInfos.TryGetValue(ParaConst.SHJLZB, out formCodeList)
                || formCodeList == null)
            {
                return null;
            }
            // Only the first form code is used; GetNodeItems never returns an empty list, so index
            // 0 exists.
            IList<FormDefine> formDefines = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormsByCode(formCodeList[0]);
            // Returns the first form, in the order the controller yields them, that owns a table
            // whose code equals the SHJLB table code.
            foreach (FormDefine item in formDefines)
            {
                var tableDefines = dataDefineController.QueryTableDefineByForm(item.ID);
                foreach (TableDefine tableItem in tableDefines)
                {
                    if (tableItem.Code == tableCodeTemp)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 从任务的公式方案中根据名称读取识别标记
        /// </summary>
        /// <param name="formulaSchemeTitle"></param>
        /// <returns></returns>
        private string GetFormulaSchemeSign(string formulaSchemeTitle, string taskSign)
        {
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // An unknown task gives null, and the audit item then gets no write-back entry.
            TaskDefine taskDefine = viewController.QueryTaskDefineByCode(taskSign);
            if (taskDefine == null)
            {
                return null;
            }
            IFormulaDefinitionsController formulaController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            ICollection<FormulaSchemeDefine> formulaSchemeDefines = formulaController.GetAllFormulaSchemeDefines(taskDefine.ID);
            // The first scheme whose Title matches exactly wins; the sign joins taskSign and the
            // title with an underscore, so T01 and Check become T01_Check.
            foreach (var item in formulaSchemeDefines)
            {
                if (item.Title == formulaSchemeTitle)
                {
                    return string.Format("{0}_{1}", taskSign, item.Title);
                }
            }
            return null;
        }
        /// <summary>
        /// 重置实例
        /// </summary>
        public static void ResetInstance()
        {
            // Builds a fresh instance under the lock, so the file is read again; callers already
            // holding the old instance keep it, and if construction throws, the old instance stays
            // in place.
            lock (_lockHelp)
            {
                _finalAccountsParasHelper = new FinalAccountsParasHelper();
            }
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static FinalAccountsParasHelper GetInstace()
        {

            // The outer check avoids locking once the instance exists, and the inner check lets
            // only one thread build it; if the constructor throws, the field stays null and the
            // next call tries again.
            if (_finalAccountsParasHelper == null)
            {
                lock (_lockHelp)
                {
                    if (_finalAccountsParasHelper == null)
                    {
                        _finalAccountsParasHelper = new FinalAccountsParasHelper();
                    }
                }
            }
            return _finalAccountsParasHelper;
        }

        /// <summary>
        /// 合并两个需要在查询和检查后重新计算的字典集合
        /// </summary>
        /// <param name="extendDic">源集合</param>
        /// <param name="srcDic">目标集合</param>
        private void MergeDictionary(Dictionary<string, List<string>> extendDic, ref Dictionary<string, List<string>> srcDic)
        {
            // A null or empty extension changes nothing.
            if (extendDic == null || extendDic.Count == 0)
            {
                return;
            }
            // An empty target is replaced by the extension dictionary itself, so both names then
            // refer to the same object.
            if (srcDic == null || srcDic.Count == 0)
            {
                srcDic = extendDic;
                return;
            }
            List<string> currentFields;
            foreach (var item in extendDic)
            {
                // Null lists in the extension are skipped.
                if (item.Value != null)
                {
                    // An existing list is extended in place with the items it lacks, keeping its
                    // order; a key absent from the target, or holding null there, takes the
                    // extension's list.
                    if (srcDic.TryGetValue(item.Key, out currentFields) && currentFields != null)
                    {
                        foreach (var fieldItem in item.Value)
                        {
                            if (!currentFields.Contains(fieldItem))
                            {
                                currentFields.Add(fieldItem);
                            }
                        }
                    }
                    else
                    {
                        srcDic[item.Key] = item.Value;
                    }

                }
            }
        }
        #endregion


        #endregion
    }
}
