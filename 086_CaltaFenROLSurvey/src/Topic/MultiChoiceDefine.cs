/*
 * Holds one option of a choice topic and writes it to and reads it from an "option" XML element,
 * with the title as the element text and the other fields as attributes. SingleChoice keeps these
 * in its OptionsX list and uses AllowText to decide whether an option gets a text box besides its
 * radio button.
 */
using System;
using System.Xml;

using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Common;

namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 多项选择项
    /// </summary>
    [Serializable]
    public class MultiChoiceDefine : TopicOptionBase, IXmlSerialize
    {
        /// <summary>
        /// 选项编码
        /// </summary>
        public string EnumCode { get; set; }

        /// <summary>
        /// 是否允许填空
        /// </summary>
        public bool AllowText { get; set; }

        /// <summary>
        /// 是否默认选中
        /// </summary>
        public bool DefaultSelected { get; set; }

        #region IXmlSerialize 成员

        /// <summary>
        /// 转换成XML
        /// </summary>
        public XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.CreateElement("option");
            // FromXml reads back the same attributes written here, so the two methods must change
            // together.
            element.SetAttribute("id", this.Id);
            element.SetAttribute("weight", this.Weight.ToString());
            element.SetAttribute("allowtext", this.AllowText.ToString());
            element.SetAttribute("defaultselected", this.DefaultSelected.ToString());
            element.SetAttribute("bindingcontrol", this.BindingControl);
            element.SetAttribute("enumcode", this.EnumCode);
            element.InnerText = this.Title;
            return element;
        }

        /// <summary>
        /// 从XML初始化
        /// </summary>
        public void FromXml(XmlElement xmlElement)
        {
            if (xmlElement == null)
                return;
            this.Id = xmlElement.GetAttribute("id");
            var weight = xmlElement.GetAttribute("weight");
            // A missing or empty weight reads as 1; any other non-integer text makes int.Parse
            // throw.
            if (string.IsNullOrEmpty(weight))
                weight = "1";
            this.Weight = int.Parse(weight);
            this.Title = xmlElement.InnerText;

            // An absent or empty attribute gives false; otherwise Convert.ToBoolean accepts "True"
            // or "False" in any letter case and throws on other text.
            AllowText = !string.IsNullOrEmpty(xmlElement.GetAttribute("allowtext")) && Convert.ToBoolean(xmlElement.GetAttribute("allowtext"));

            DefaultSelected = !string.IsNullOrEmpty(xmlElement.GetAttribute("defaultselected")) && Convert.ToBoolean(xmlElement.GetAttribute("defaultselected"));
            EnumCode = xmlElement.GetAttribute("enumcode");
            BindingControl = xmlElement.GetAttribute("bindingcontrol");
        }

        #endregion

        /// <summary>
        /// Id and BindingControl are not copied; SingleChoice.CopyTopic assigns new bindings
        /// afterwards through ResetControlls(true).
        /// </summary>
        public override TopicOptionBase CopyOption()
        {
            var option = new MultiChoiceDefine
                                {
                                    Title = Title,
                                    Weight = Weight,
                                    AllowText = AllowText,
                                    DefaultSelected = DefaultSelected,
                                    EnumCode = EnumCode
                                };
            return option;
        }

    }
}
