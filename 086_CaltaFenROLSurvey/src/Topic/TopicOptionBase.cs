/*
 * Represents one option of a topic: an Id, a Title, a Weight and the dimension it is bound to. It
 * is written as an option element with id and bindingcontrol attributes and the title as text. The
 * extended option adds a control type, stored as an integer ctrlType attribute.
 */
using System;
using System.Xml;
using CaltaFen.ROL.Survey.Common;

namespace CaltaFen.ROL.Survey.Topic
{
    [Serializable]
    public class TopicOptionBase
    {
        private string _Id;
        private int _weight;

        public TopicOptionBase()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 选项的Id
        /// </summary>
        public string Id
        {
            // A stored "-1" is replaced by a new GUID on first read, and assigning "-1" is
            // ignored, so the previous Id is kept.
            get
            {
                if (_Id.Equals("-1"))
                {
                    _Id = Guid.NewGuid().ToString();
                }
                return _Id;
            }
            set
            {
                if (value.Equals("-1"))
                {
                    return;
                }
                _Id = value;
            }
        }
        public string Title { get; set; }

        /// <summary>
        /// A stored 0 reads as 1, so Weight = 0 returns 1, while any other value, negatives
        /// included, is returned as set.
        /// </summary>
        public int Weight
        {
            get
            {
                if (_weight == 0)
                {
                    return 1;
                }
                return _weight;
            }
            set
            {
                _weight = value;
            }
        }

        /// <summary>
        /// 绑定控件Dimension（矩阵记录横纵，逗号分隔）
        /// </summary>
        public string BindingControl { get; set; }
        public virtual XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement ele = xmlDoc.CreateElement("option");
            ele.SetAttribute("id", Id);
            ele.SetAttribute("bindingcontrol", BindingControl);
            ele.InnerText = Title;
            return ele;
        }

        public virtual void FromXml(XmlElement xmlElement)
        {
            if (xmlElement == null)
            {
                return;
            }
            // A missing attribute gives an empty string here, so Id becomes empty rather than
            // keeping its GUID.
            Id = xmlElement.GetAttribute("id");
            Title = xmlElement.InnerText;
            BindingControl = xmlElement.GetAttribute("bindingcontrol");
        }

        /// <summary>
        /// The copy gets a new GUID from the constructor and no BindingControl, leaving its binding
        /// to the topic's ResetControlls.
        /// </summary>
        public virtual TopicOptionBase CopyOption()
        {
            var option = new TopicOptionBase() { Title = Title, Weight = Weight };
            return option;
        }

    }

    public class TopicOptionBaseEx : TopicOptionBase
    {
        public CtrlType CtrlType;

        public override void FromXml(XmlElement xmlElement)
        {
            base.FromXml(xmlElement);
            // ctrlType is optional; without it, CtrlType keeps its current value.
            if (xmlElement.HasAttribute("ctrlType"))
                CtrlType = (CtrlType)int.Parse(xmlElement.GetAttribute("ctrlType"));
        }

        public override XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement ele = base.ToXml(xmlDoc);
            ele.SetAttribute("ctrlType", Convert.ToString((int)CtrlType));
            return ele;
        }

        public override TopicOptionBase CopyOption()
        {
            var option = new TopicOptionBaseEx() { Title = Title, Weight = Weight, CtrlType = CtrlType};
            return option;
        }
    }

}
