/*
 * Models a text-only topic whose content is an HTML string plus an IsGroup flag, both saved as
 * attributes of the topic element. The HTML is stored as Base64 of its UTF-8 bytes, so "<b>" is
 * written as "PGI+", and it is decoded the same way on load.
 */
using System;
using System.Xml;
using CaltaFen.ROL.Survey.Definition;

namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 文背题
    /// </summary>
    public class LabelTopic : TopicBase
    {
        public LabelTopic()
        {
            TopicType = TopicType.Label;
        }



        /// <summary>
        /// 是否是组内
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        /// txt的值
        /// </summary>
        public string HtmlStr { get; set; }

        public override void FromXml(XmlElement node)
        {
            base.FromXml(node);

            // A missing isGroup attribute gives an empty string, which bool.Parse rejects by
            // throwing.
            IsGroup = bool.Parse(node.GetAttribute("isGroup"));
            string base64Str = node.GetAttribute("htmlStr");

            // An empty or absent htmlStr leaves HtmlStr unchanged; a malformed value makes
            // FromBase64String throw.
            if (!String.IsNullOrEmpty(base64Str))
            {
                HtmlStr = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64Str));
            }

        }

        public override XmlElement ToXml(XmlDocument xmlDoc)
        {

            XmlElement ele = base.ToXml(xmlDoc);
            ele.SetAttribute("isGroup", IsGroup.ToString());
            if (!String.IsNullOrEmpty(HtmlStr))
            {
                ele.SetAttribute("htmlStr", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(this.HtmlStr)));
            }
            return ele;
        }

        public override TopicBase CopyTopic()
        {
            var topic = base.CopyTopic();
            var item = (LabelTopic)topic;
            item.IsGroup = IsGroup;
            item.HtmlStr = HtmlStr;
            return item;
        }

    }
}
