/*
 * Holds one relation between two topics: a source topic with an option key and an action type, and
 * a target topic with its own action type. It turns the relation into and out of a "relation" XML
 * element. Enum values are written as their integer codes, and Target is stored under the
 * attribute "aim".
 */
using System.Xml;
using CaltaFen.ROL.Survey.Common;

namespace CaltaFen.ROL.Survey.Definition
{
    /// <summary>
    /// 关系项
    /// </summary>
    public class RelationItem:IXmlSerialize
    {
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// 条件项的触发者
        /// </summary>
        public int Source
        {
            get;
            set;
        }

        public string OptionKey
        {
            get;
            set;
        }

        public SourceActionType SourceActionType
        {
            get;
            set;
        }

        public int Target
        {
            get;
            set;
        }

        public ActionType TargetType
        {
            get;
            set;
        }
        #region IXmlSerialize 成员

        public XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement xmlEl = xmlDoc.CreateElement("relation");
            xmlEl.SetAttribute("id", this.Id.ToString());
            xmlEl.SetAttribute("source", this.Source.ToString());
            xmlEl.SetAttribute("optionkey", this.OptionKey.ToString());
            // The enum is cast to int so the attribute holds its numeric code, which FromXml casts
            // back.
            xmlEl.SetAttribute("sourceactiontype", ((int)this.SourceActionType).ToString());
            xmlEl.SetAttribute("targettype", ((int)this.TargetType).ToString());
            xmlEl.SetAttribute("aim", this.Target.ToString());
            return xmlEl;
        }

        public void FromXml(XmlElement xmlElement)
        {
            // GetAttribute returns an empty string for a missing attribute, so int.Parse below
            // throws FormatException when source, aim or either action type is absent or not
            // numeric.
            this.Id = xmlElement.GetAttribute("id");
            this.Source = int.Parse(xmlElement.GetAttribute("source"));
            this.Target = int.Parse(xmlElement.GetAttribute("aim"));            
            this.OptionKey = xmlElement.GetAttribute("optionkey");
            int ivTmp = int.Parse(xmlElement.GetAttribute("sourceactiontype"));
            // The cast does not check the range, so an undefined code yields an enum value outside
            // the declared members.
            this.SourceActionType = (SourceActionType)ivTmp;
            ivTmp = int.Parse(xmlElement.GetAttribute("targettype"));
            this.TargetType = (ActionType)ivTmp;
        }
        #endregion
    }
}
