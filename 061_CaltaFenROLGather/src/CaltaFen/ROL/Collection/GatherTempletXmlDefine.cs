/*
 * Converts a gather template's settings between an object form and the XML text stored in the
 * template row. The string constructor parses that XML into scalar properties plus the
 * FloatSetting map and EntityRule list. GenerateXmlString writes the same element and attribute
 * names back, so the two must change together. CheckValid validates a filled-in object: it queries
 * the database through CheckBBLX for report types and calls each float setting's own check.
 */
namespace CaltaFen.ROL.Collection
{
    using CaltaFen.Nep;
    using CaltaFen.Nep.DA;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.Gather;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;

    public class GatherTempletXmlDefine : CaltaFen.ROL.UI.Controls.Data.DataItem
    {
        /// <summary>
        /// These element and attribute names are used by both the parser and the writer. Renaming
        /// one changes the stored format, and XML already saved would then give empty text or
        /// missing attributes for that value.
        /// </summary>
        private readonly string xmlDataArea = "DataArea";
        private readonly string xmlERExpression = "NodeExpression";
        private readonly string xmlERItem = "EntityRuleItem";
        private readonly string xmlERNodeCode = "NodeCode";
        private readonly string xmlERNParentCode = "ParentNodeCode";
        private readonly string xmlERTitle = "NodeTitle";
        private readonly string xmlEntityRule = "EntityRule";
        private readonly string xmlFloatSetting = "FloatSetting";
        private readonly string xmlFSClassifyFieldList = "ClassifyFieldList";
        private readonly string xmlFSDataRegionId = "DataRegionId";
        private readonly string xmlFSGatherGroupCode = "GatherGroupCode";
        private readonly string xmlFSGatherGroupLevel = "GatherGroupLevel";
        private readonly string xmlFSIsGathe = "IsGather";
        private readonly string xmlFSIsReadOnly = "IsReadOnly";
        private readonly string xmlFSSettingItem = "SettingItem";
        private readonly string xmlFSSortFieldList = "SortFieldList";
        private readonly string xmlGatherPeriod = "GatherPeriod";
        private readonly string xmlReportType = "ReportType";
        private readonly string xmlResultZDMPrefix = "ZDMPrefix";
        private readonly string xmlRoot = "GatherTempletRoot";
        private readonly string xmlTempletName = "TempletName";
        private readonly string xmlTempletType = "TempletType";
        private readonly string xmlUnitRange = "UnitRange";

        /// <summary>
        /// Leaves FloatSetting and EntityRule null; set them before calling CheckValid, which
        /// enumerates FloatSetting without a null check.
        /// </summary>
        public GatherTempletXmlDefine()
        {
        }

        /// <summary>
        /// Copies the scalar values and the collection references, so the new object shares the
        /// same FloatSetting dictionary and EntityRule list with the source, and a change made
        /// through either object is seen by both.
        /// </summary>
        public GatherTempletXmlDefine(GatherTempletXmlDefine xmlDefine)
        {
            this.DataArea = xmlDefine.DataArea;
            this.EntityRule = xmlDefine.EntityRule;
            this.FloatSetting = xmlDefine.FloatSetting;
            this.GatherPeriod = xmlDefine.GatherPeriod;
            this.ReportType = xmlDefine.ReportType;
            this.TempletName = xmlDefine.TempletName;
            this.TempletType = xmlDefine.TempletType;
            this.UnitRange = xmlDefine.UnitRange;
            this.ResultZDMPrefix = xmlDefine.ResultZDMPrefix;
        }

        public GatherTempletXmlDefine(string xmlString)
        {
            // On a new object both collections are always null here, so both are always created
            // empty; a null or empty xmlString therefore gives empty collections and default
            // scalar values.
            if (this.FloatSetting == null)
            {
                this.FloatSetting = new Dictionary<int, FloatSetting>();
            }
            if (this.EntityRule == null)
            {
                this.EntityRule = new List<EntityGenerateRule>();
            }
            if (!string.IsNullOrEmpty(xmlString))
            {
                XmlDocument document = new XmlDocument();
                // LoadXml throws XmlException for malformed text, and nothing here catches it.
                document.LoadXml(xmlString);
                XmlElement documentElement = document.DocumentElement;
                if (documentElement != null)
                {
                    this.TempletName = this.GetFirstNodeInnerText(documentElement, this.xmlTempletName);
                    // A missing TempletType element yields an empty string, which int.Parse
                    // rejects with a FormatException; other missing elements just become empty
                    // strings.
                    this.TempletType = (GatherTempletType) int.Parse(this.GetFirstNodeInnerText(documentElement, this.xmlTempletType));
                    this.DataArea = this.GetFirstNodeInnerText(documentElement, this.xmlDataArea);
                    this.ResultZDMPrefix = this.GetFirstNodeInnerText(documentElement, this.xmlResultZDMPrefix);
                    this.ReportType = this.GetFirstNodeInnerText(documentElement, this.xmlReportType);
                    this.UnitRange = this.GetFirstNodeInnerText(documentElement, this.xmlUnitRange);
                    this.GatherPeriod = this.GetFirstNodeInnerText(documentElement, this.xmlGatherPeriod);
                    // GetElementsByTagName searches all descendants, so SettingItem elements are
                    // collected wherever they sit, not only inside the FloatSetting element.
                    XmlNodeList elementsByTagName = documentElement.GetElementsByTagName(this.xmlFSSettingItem);
                    int num = 0;
                    for (int i = elementsByTagName.Count; num < i; num++)
                    {
                        // Every attribute except IsReadOnly is required: a missing one makes the
                        // indexer return null and the Value access throw. IsReadOnly is true only
                        // for the text "1". IsGather is parsed as int and narrowed to byte before
                        // the enum cast.
                        CaltaFen.ROL.Gather.FloatSetting setting2 = new CaltaFen.ROL.Gather.FloatSetting {
                            DataRegionId = int.Parse(elementsByTagName.Item(num).Attributes[this.xmlFSDataRegionId].Value),
                            ClassifyFieldList = elementsByTagName.Item(num).Attributes[this.xmlFSClassifyFieldList].Value,
                            SortFieldList = elementsByTagName.Item(num).Attributes[this.xmlFSSortFieldList].Value,
                            IsGather = (TableGatherType) ((byte) int.Parse(elementsByTagName.Item(num).Attributes[this.xmlFSIsGathe].Value)),
                            GroupFieldList = elementsByTagName.Item(num).Attributes[this.xmlFSGatherGroupCode].Value,
                            GroupLevelList = elementsByTagName.Item(num).Attributes[this.xmlFSGatherGroupLevel].Value,
                            IsReadOnly = (elementsByTagName.Item(num).Attributes[this.xmlFSIsReadOnly] != null) && (elementsByTagName.Item(num).Attributes[this.xmlFSIsReadOnly].Value == "1")
                        };
                        // Items are keyed by DataRegionId, so two items with the same region id
                        // make Add throw ArgumentException.
                        this.FloatSetting.Add(setting2.DataRegionId, setting2);
                    }
                    elementsByTagName = documentElement.GetElementsByTagName(this.xmlERItem);
                    int num2 = 0;
                    for (int j = elementsByTagName.Count; num2 < j; num2++)
                    {
                        CaltaFen.ROL.Gather.EntityGenerateRule rule2 = new CaltaFen.ROL.Gather.EntityGenerateRule {
                            NodeCode = elementsByTagName.Item(num2).Attributes[this.xmlERNodeCode].Value,
                            NodeRuleExpression = elementsByTagName.Item(num2).Attributes[this.xmlERExpression].Value,
                            NodeTitle = elementsByTagName.Item(num2).Attributes[this.xmlERTitle].Value,
                            ParentNodeCode = elementsByTagName.Item(num2).Attributes[this.xmlERNParentCode].Value
                        };
                        // Rules keep their document order, and duplicates are allowed.
                        this.EntityRule.Add(rule2);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the message of the first failing check, or null when all pass. The checks run in
        /// this order: prefix present, data area present, report type found by CheckBBLX (only when
        /// a report type is given), then each float setting's CheckData against the task, in
        /// dictionary enumeration order.
        /// </summary>
        public string CheckValid(IContext context, int minusTableId, TaskDefine task)
        {
            if (string.IsNullOrEmpty(this.ResultZDMPrefix))
            {
                return "主代码前缀不能为空";
            }
            if (string.IsNullOrEmpty(this.DataArea))
            {
                return "没有选择要目标数据分区";
            }
            if (!string.IsNullOrEmpty(this.ReportType) && !this.CheckBBLX(context, this.ReportType, minusTableId))
            {
                return "报表类型设置有误";
            }
            foreach (CaltaFen.ROL.Gather.FloatSetting setting in this.FloatSetting.Values)
            {
                string str = setting.CheckData(task);
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true at once when minusTableId is 0. Otherwise it counts rows in that table
        /// whose first business key field equals any of the semicolon-separated report type codes.
        /// </summary>
        private bool CheckBBLX(IContext context, string reportType, int minusTableId)
        {
            if (minusTableId == 0)
            {
                return true;
            }
            TableDefine define = GatherParamsGetter.DataCtrl.QueryTableDefine(minusTableId);
            // Only the first entry of BizKeyFieldsID is used; the table must have at least one, or
            // the index throws.
            FieldDefine define2 = GatherParamsGetter.DataCtrl.QueryFieldDefine(define.BizKeyFieldsID[0]);
            string[] strArray = this.ReportType.Split(new char[] { ';' });
            for (int i = 0; i < strArray.Length; i++)
            {
                // Doubles single quotes so each code stays one literal: "01;a'b" ends the query
                // with in ('01','a''b').
                strArray[i] = strArray[i].Replace("'", "''");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(" select count(1) from ");
            builder.Append(define.TableName);
            builder.Append(" where ");
            builder.Append(define2.FieldName).Append(" in (");
            builder.Append("'").Append(string.Join("','", strArray)).Append("'");
            builder.Append(")");
            IDao dao = context.Dao;
            object obj2 = dao.ExecuteScalar(builder.ToString());
            // True when the count is positive, so one existing code is enough even if others in
            // the list are unknown; a null scalar gives false.
            return ((obj2 != null) && (int.Parse(obj2.ToString()) > 0));
        }

        /// <summary>
        /// Looks up the data region by the setting's DataRegionId, then its form by FormID, and
        /// puts both titles and the given error into one message.
        /// </summary>
        private string FormatFloatSettingError(CaltaFen.ROL.Gather.FloatSetting setting, string error)
        {
            DataRegionDefine define = GatherParamsGetter.FormCtrl.QueryDataRegionDefine(setting.DataRegionId);
            FormDefine define2 = GatherParamsGetter.FormCtrl.QueryFormById(define.FormID);
            return string.Format("表单{0}下的数据区域{1}的汇总设置有误：{2}", define2.Title, define.Title, error);
        }

        /// <summary>
        /// Writes the root and seven text elements in a fixed order. A FloatSetting container and
        /// an EntityRule container follow only when each collection is non-null and non-empty. The
        /// result is the text the string constructor parses; IsReadOnly is written as "1" or "0" to
        /// match how it is read.
        /// </summary>
        public string GenerateXmlString()
        {
            XmlDocument document = new XmlDocument();
            XmlElement newChild = document.CreateElement(this.xmlRoot);
            document.AppendChild(newChild);
            XmlElement element5 = document.CreateElement(this.xmlTempletName);
            element5.InnerText = this.TempletName;
            newChild.AppendChild(element5);
            XmlElement element = document.CreateElement(this.xmlTempletType);
            // The enum is stored as its integer value, matching the int.Parse on reading.
            element.InnerText = ((int) this.TempletType).ToString();
            newChild.AppendChild(element);
            XmlElement element2 = document.CreateElement(this.xmlDataArea);
            element2.InnerText = this.DataArea;
            newChild.AppendChild(element2);
            XmlElement element4 = document.CreateElement(this.xmlResultZDMPrefix);
            element4.InnerText = this.ResultZDMPrefix;
            newChild.AppendChild(element4);
            XmlElement element3 = document.CreateElement(this.xmlReportType);
            element3.InnerText = this.ReportType;
            newChild.AppendChild(element3);
            XmlElement element6 = document.CreateElement(this.xmlUnitRange);
            element6.InnerText = this.UnitRange;
            newChild.AppendChild(element6);
            XmlElement element9 = document.CreateElement(this.xmlGatherPeriod);
            element9.InnerText = this.GatherPeriod;
            newChild.AppendChild(element9);
            if ((this.FloatSetting != null) && (this.FloatSetting.Count != 0))
            {
                XmlElement element7 = document.CreateElement(this.xmlFloatSetting);
                newChild.AppendChild(element7);
                foreach (KeyValuePair<int, CaltaFen.ROL.Gather.FloatSetting> pair in this.FloatSetting)
                {
                    XmlElement element11 = document.CreateElement(this.xmlFSSettingItem);
                    element11.SetAttribute(this.xmlFSDataRegionId, pair.Value.DataRegionId.ToString());
                    element11.SetAttribute(this.xmlFSClassifyFieldList, pair.Value.ClassifyFieldList);
                    element11.SetAttribute(this.xmlFSSortFieldList, pair.Value.SortFieldList);
                    element11.SetAttribute(this.xmlFSIsGathe, ((int) pair.Value.IsGather).ToString());
                    element11.SetAttribute(this.xmlFSGatherGroupLevel, pair.Value.GroupLevelList);
                    element11.SetAttribute(this.xmlFSGatherGroupCode, pair.Value.GroupFieldList);
                    element11.SetAttribute(this.xmlFSIsReadOnly, pair.Value.IsReadOnly ? "1" : "0");
                    element7.AppendChild(element11);
                }
            }
            if ((this.EntityRule != null) && (this.EntityRule.Count != 0))
            {
                XmlElement element13 = document.CreateElement(this.xmlEntityRule);
                newChild.AppendChild(element13);
                foreach (CaltaFen.ROL.Gather.EntityGenerateRule rule in this.EntityRule)
                {
                    XmlElement element14 = document.CreateElement(this.xmlERItem);
                    element14.SetAttribute(this.xmlERNodeCode, rule.NodeCode);
                    element14.SetAttribute(this.xmlERExpression, rule.NodeRuleExpression);
                    element14.SetAttribute(this.xmlERTitle, rule.NodeTitle);
                    element14.SetAttribute(this.xmlERNParentCode, rule.ParentNodeCode);
                    element13.AppendChild(element14);
                }
            }
            StringBuilder builder = new StringBuilder();
            // The writer buffers output; closing it flushes everything into builder, so ToString
            // must come after Close.
            XmlWriter w = XmlWriter.Create(builder);
            document.WriteTo(w);
            if (w != null)
            {
                w.Close();
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns the inner text of the first matching descendant in document order, or an empty
        /// string when the tag does not occur.
        /// </summary>
        private string GetFirstNodeInnerText(XmlElement elem, string tag)
        {
            XmlNodeList elementsByTagName = elem.GetElementsByTagName(tag);
            if (elementsByTagName.Count != 0)
            {
                return elementsByTagName[0].InnerText;
            }
            return string.Empty;
        }

        /// <summary>
        /// Kept in document order when parsed and written back in list order.
        /// </summary>
        public List<CaltaFen.ROL.Gather.EntityGenerateRule> EntityRule { get; set; }

        /// <summary>
        /// Keyed by DataRegionId when parsed. The key itself is not written, only each value's
        /// DataRegionId attribute, so key and value id must agree for a round trip.
        /// </summary>
        public Dictionary<int, CaltaFen.ROL.Gather.FloatSetting> FloatSetting { get; set; }

        public string DataArea { get; set; }

        public string ReportType { get; set; }

        public string UnitRange { get; set; }

        public string GatherPeriod { get; set; }

        public string ResultZDMPrefix { get; set; }

        public string TempletName { get; set; }

        public GatherTempletType TempletType { get; set; }
    }
}
