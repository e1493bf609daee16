/*
 * Holds a survey definition whose topics, relations, region ids, reference id and URI are stored
 * as one XML text (DataStr) and expanded into fields only when first read. The flag _isParsed
 * records whether the fields already reflect _dataStr. The flag _isValid, when true, means a
 * setter has changed the fields, so the next DataStr read rebuilds the XML through ToXml. Every
 * setter first forces a parse so that a pending text cannot later overwrite the new value. FromXml
 * rebuilds the topics through TopicFactory and the relations. It restores the statistics rules
 * from a Base64 BinaryFormatter payload whose types must pass TopicRulesBinder.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Topic;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Survey.Definition
{
    public class SurveyBase :IXmlSerialize
    {
        #region 对象构造函数
        public SurveyBase()
        {
            // Both collections start empty. The first ParseDataStr call replaces them through
            // FromXml.
            _relations = new RelationCollecton();
            _topics = new TopicCollection();
        }

        #endregion

        #region 变量根据

        #endregion
        
        #region 属性

        private RelationCollecton _relations;
        /// <summary>
        /// 关联集合
        /// </summary>
        public RelationCollecton Relations
        {
            get
            {
                // Reading the collection parses the pending XML first. Edits made through the
                // returned collection do not set _isValid, so DataStr keeps its cached text until
                // a setter or ParasModified marks it stale.
                ParseDataStr();
                return _relations;
            }
        }

     


        private int _refSurveyId;
        /// <summary>
        /// 引用的数据集的ID
        /// </summary>
        public int RefSurveyId
        {
            get
            {
                ParseDataStr();
                return _refSurveyId;
            }
            set
            {
                // Assigning an equal value returns early, so the cached XML is kept.
                if (_refSurveyId == value)
                {
                    return;
                }
                SetInvalid();
                _refSurveyId = value;
            }
        }

        private string _uri;

        public string Uri
        {
            get
            {
                ParseDataStr();
                return _uri;
            }
            set
            {
                if (_uri == value)
                {
                    return;
                }
                SetInvalid();
                _uri = value;
            }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            // Title, Subtitle, Description, Id, Code, ActiveCondition and SerialNumber are plain
            // properties. None of them is written into the XML, although FromXml reads Id when
            // assRegionId is missing.
            get;
            set;
        }

        /// <summary>
        /// 副标题
        /// </summary>
        public string Subtitle
        {
            get;
            set;
        }
  
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 数据集ID
        /// </summary>
        public int Id
        {
            get;
            set;
        }
        /// <summary>
        /// 代表参数修改
        /// </summary>
        private bool _parasModified;

        public bool ParasModified
        {
            get
            {
                return _parasModified;
            }
            set
            {
                // Unlike the other setters, this one marks the XML stale on every assignment, even
                // when the value is the same.
                SetInvalid();
                _parasModified = value;
            }
        }

        public string Code
        {
            get;
            set;
        }

        private int _assRegionId;
        public int AssRegionId
        {
            get
            {
                ParseDataStr();
                return _assRegionId;
            }
            set
            {
                if (_assRegionId == value)
                {
                    return;
                }
                SetInvalid();
                _assRegionId = value;
            }
        }
        private int _baseRegionId;
        /// <summary>
        /// 基础区域Id
        /// </summary>
        public int BaseRegionId
        {
            get
            {
                ParseDataStr();
                return _baseRegionId;
            }
            set
            {
                if (_baseRegionId == value)
                {
                    return;
                }
                SetInvalid();
                _baseRegionId = value;
            }
        }
        public string ActiveCondition
        {
            get;
            set;
        }

        public string SerialNumber
        {
            get;
            set;
        }

        private TopicCollection _topics;
        /// <summary>
        /// 题目
        /// </summary>
        public TopicCollection Topics
        {
            get
            {
                ParseDataStr();
                return _topics;
            }
        }
        #endregion
        #region 方法

        /// <summary>
        /// The parse comes first so that any unparsed _dataStr is loaded before the caller writes
        /// its field. Otherwise a later lazy parse would overwrite the change. The name reads
        /// backwards: setting _isValid to true here is what makes DataStr regenerate.
        /// </summary>
        private void SetInvalid()
        {
            ParseDataStr();
            _isValid = true;
        }
        internal string DataStr
        {
            get
            {
                // If no field has changed since the last parse or generation, the cached text is
                // returned as it is.
                if (!_isValid)
                {
                    return _dataStr;
                }
                // This rebuilds the text from the current fields, then clears the flag so that
                // later reads reuse it.
                _dataStr = ToDataStr();
                _isValid = false;
                return _dataStr;
            }

            set
            {
                // Setting the same non-empty text again while no changes are pending does nothing.
                // Otherwise the new text replaces the cache and is parsed on the next property
                // read.
                if (!string.IsNullOrEmpty(_dataStr) && _dataStr.Equals(value) && !_isValid)
                {
                    return;
                }
                _isParsed = false;
                _dataStr = value;
            }
        }
        private string ToDataStr()
        {
            XmlDocument doc = new XmlDocument();
            // The GB2312 encoding is only written into the declaration. OuterXml returns a .NET
            // string, so no bytes are encoded here.
            XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", "GB2312", null);
            doc.AppendChild(declaration);
            doc.AppendChild(ToXml(doc));
            return doc.OuterXml;
        }
        private string _dataStr;
        private bool _isParsed;
        private void ParseDataStr()
        {
            if (_isParsed)
            {
                return;
            }
            // An empty or null text resets the fields to empty collections and a zero base region.
            if (string.IsNullOrEmpty(_dataStr))
            {
                FromXml(null);
            }
            else
            {
                XmlDocument document = new XmlDocument();
                try
                {
                    document.LoadXml(_dataStr);
                    XmlElement ele = document.DocumentElement;
                    FromXml(ele);
                }
                catch (XmlException)
                {
                    //没有数据ASD
                }
            }
            _isParsed = true;
            _isValid = false;
        }
        private bool _isValid;
        /// <summary>
        /// Only _baseRegionId and the two collections are reset. _assRegionId, _refSurveyId, _uri
        /// and TopicRules keep their old values when the matching attribute or element is absent.
        /// </summary>
        public void FromXml(XmlElement elm)
        {
            _baseRegionId = 0;
            _topics = new TopicCollection();
            _relations = new RelationCollecton();
            if (elm == null)
            {
                return;
            }
            // The loop body runs exactly once.
            do
            {
                // baseRegionId must be present and numeric. A missing attribute reads as "", and
                // Int32.Parse then throws FormatException.
                _baseRegionId = Int32.Parse(elm.GetAttribute("baseRegionId"));
                if (elm.HasAttribute("assRegionId"))
                {
                    _assRegionId = Int32.Parse(elm.GetAttribute("assRegionId"));
                }
                else
                {
                    // When assRegionId is missing, it falls back to the first region of form Id
                    // whose ID differs from the base region. This is why Id must be set before the
                    // XML is parsed.
                    _assRegionId = DesignCtrl.ViewCtrl.GetAllRegionsInForm(Id).Find(t => t.ID != _baseRegionId).ID;
                }
                if (!string.IsNullOrEmpty(elm.GetAttribute("refSurveyId")))
                {
                    _refSurveyId = Int32.Parse(elm.GetAttribute("refSurveyId"));
                }
                if (!string.IsNullOrEmpty(elm.GetAttribute("uri")))
                {
                    _uri = elm.GetAttribute("uri");
                }
                //1.读取题目

                XmlNode topicsNode = elm.GetElementsByTagName("topics")[0];
                // GetElementsByTagName searches all descendants and [0] takes the first match in
                // document order. Each topic element's numeric "type" attribute selects the
                // concrete class, which then reads its own element.
                foreach (XmlNode xmlNode in topicsNode.ChildNodes)
                {
                    if (xmlNode.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    TopicType topicType = (TopicType)Int32.Parse(xmlNode.Attributes["type"].Value);
                    TopicBase topic = TopicFactory.CreateToipic(topicType);
                    topic.FromXml((XmlElement)xmlNode);
                    _topics.InternalAppendTopic(topic);
                }

                //2.读取关联
                XmlNode relationsNode = elm.GetElementsByTagName("relations")[0];

                foreach (XmlNode xmlNode in relationsNode.ChildNodes)
                {
                    if (xmlNode.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    RelationItem ri = _relations.CreateRelationItem();
                    ri.FromXml((XmlElement)xmlNode);
                    _relations.InsertRelationItem(ri);
                }
                //3.题目对应的统计规则
                XmlNodeList rulesNodeList = elm.SelectNodes("topicRules");
                // Rules are read only when exactly one direct topicRules child exists and its
                // value attribute is non-empty.
                if (rulesNodeList != null && rulesNodeList.Count == 1)
                {
                    XmlElement relationSNode = rulesNodeList[0] as XmlElement;
                    if (relationSNode != null && relationSNode.HasAttribute("value"))
                    {
                        string ruleStr = relationSNode.Attributes["value"].Value;
                        if (!string.IsNullOrEmpty(ruleStr))
                        {
                            byte[] buf = Convert.FromBase64String(relationSNode.Attributes["value"].Value);
                            MemoryStream ms = new MemoryStream(buf);
                            ms.Flush();
                            // Deserialisation goes through TopicRulesBinder, so any type in the
                            // payload that is not accepted there throws SerializationException
                            // instead of being created.
                            BinaryFormatter formatter = new BinaryFormatter { Binder = new TopicRulesBinder() };
                            TopicRules = (Dictionary<string, StatiscalBase>)formatter.Deserialize(ms);
                        }
                    }
                }
            } while (false);
        }
        /// <summary>
        /// 题目对应的统计规则
        /// </summary>
        public Dictionary<string, StatiscalBase> TopicRules { get; set; }

        /// <summary>
        /// Resolves each type named in the payload from its type and assembly names. It throws when
        /// the type cannot be found or when IsAllowed rejects it.
        /// </summary>
        private sealed class TopicRulesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type not permitted in topic rules: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are checked by element type. Generic types are checked argument by argument,
            /// then by their open definition. For example, Dictionary&lt;string, StatiscalBase&gt;
            /// passes: string is listed below, StatiscalBase is in the rules assembly, and
            /// Dictionary`2 is in System.Collections.Generic.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                        {
                            return false;
                        }
                    }
                    type = type.GetGenericTypeDefinition();
                }
                if (type.Assembly == typeof(StatiscalBase).Assembly)
                {
                    return true;
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Nullable<>))
                {
                    return true;
                }
                // Any other type is accepted only when its namespace is exactly
                // System.Collections.Generic.
                return type.Namespace == "System.Collections.Generic";
            }
        }

        public XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement elm = xmlDoc.CreateElement("survey");
            elm.SetAttribute("baseRegionId", _baseRegionId.ToString());
            elm.SetAttribute("assRegionId", _assRegionId.ToString());
            elm.SetAttribute("refSurveyId", _refSurveyId.ToString());
            // Uri is read through its property, which triggers ParseDataStr. The region and
            // reference ids above are read straight from their fields.
            elm.SetAttribute("uri", Uri);
            //1.题目
            XmlElement topicsNode = xmlDoc.CreateElement("topics");
            elm.AppendChild(topicsNode);
            foreach (ITopicBase topic in Topics.QueryAllTopic())
            {
                topicsNode.AppendChild(topic.ToXml(xmlDoc));
            }
            //2.关联
            XmlElement relationsNode = xmlDoc.CreateElement("relations");
            elm.AppendChild(relationsNode);
            foreach (RelationItem item in Relations.QueryAllRelations())
            {
                relationsNode.AppendChild(item.ToXml(xmlDoc));
            }
            // The rules element is written only when there is at least one rule, which matches
            // FromXml skipping a missing or empty value.
            if (TopicRules != null && TopicRules.Count > 0)
            {
                XmlElement tRulesNode = xmlDoc.CreateElement("topicRules");
                MemoryStream ms = new MemoryStream();
                new BinaryFormatter().Serialize(ms, TopicRules);
                byte[] buf = ms.GetBuffer();
                tRulesNode.SetAttribute("value", Convert.ToBase64String(buf));
                elm.AppendChild(tRulesNode);
            }
            return elm;
        }
        #endregion
    }
}
