/*
 * Wraps an XML document of label elements under a labels root and gives zero-based indexed access
 * to each label's name attribute and text. Implicit conversions let a label set be passed around
 * as its XML string and rebuilt from it.
 */
using System.Xml;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// 要打印的单据中标签
    /// </summary>
    public class PrintLabels
    {
        /// <summary>
        /// Every lookup queries /labels/label, so a document with another root gives a Count of 0
        /// and null lookups.
        /// </summary>
        private readonly XmlDocument _doc;
        /// <summary>
        /// 创建标签
        /// </summary>
        public PrintLabels()
        {
            _doc = new XmlDocument();
        }
        /// <summary>
        /// 根据xml数据创建标签
        /// </summary>
        public PrintLabels(string labels)
        {
            _doc = new XmlDocument();
            // A null string leaves the document empty, but malformed XML makes LoadXml throw.
            if (labels != null)
            {
                _doc.LoadXml(labels);
            }
        }

        /// <summary>
        /// 标签的数量
        /// </summary>
        public int Count
        {
            get
            {
                var nodeList = _doc.SelectNodes(@"/labels/label");
                if (nodeList != null)
                {
                    return nodeList.Count;
                }
                return 0;
            }
        }


        /// <summary>
        /// 获取指定序号的标签名称
        /// </summary>
        public string GetLabel(int index)
        {
            var node = _doc.SelectSingleNode
                (string.Format(@"/labels/label[{0}]", index + 1));
            if (node != null && node.Attributes != null)
            {
                var attr = node.Attributes["name"];
                if (attr != null)
                {
                    return attr.Value;
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// 获取或写入指定序号的标签内容
        /// </summary>
        public string this[int index]
        {
            get
            {
                var node = _doc.SelectSingleNode
                    (string.Format(@"/labels/label[{0}]", index + 1));
                if (node != null)
                {
                    return node.InnerText;
                }
                return null;
            }

            // Writing to an index with no label does nothing, and no label is created.
            set
            {
                var node = _doc.SelectSingleNode
                    (string.Format(@"/labels/label[{0}]", index + 1));
                if (node != null)
                {
                    node.InnerText = value;
                }
            }
        }

        /// <summary>
        /// Null maps to null rather than an empty label set, and a non-null string is parsed at
        /// once, so malformed XML throws here.
        /// </summary>
        public static implicit operator PrintLabels (string labels)
        {
            if (labels == null)
            {
                return null;
            }
            return new PrintLabels(labels);
        }

        public static implicit operator string(PrintLabels printLabels)
        {
            if (printLabels == null)
            {
                return null;
            }
            // OuterXml serializes the whole document, so converting it back to PrintLabels
            // rebuilds the same labels and texts.
            return printLabels._doc.OuterXml;
        }

        public override string ToString()
        {
            return _doc.ToString();
        }

        public override int GetHashCode()
        {
            // The hash follows the document object, not its XML content.
            return _doc.GetHashCode();
        }
    }
}
