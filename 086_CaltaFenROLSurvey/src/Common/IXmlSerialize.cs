using System.Xml;

namespace CaltaFen.ROL.Survey.Common
{
    /// <summary>
    /// XML序列化接口
    /// </summary>
    public interface IXmlSerialize
    {
        /// <summary>
        /// 将指定对象及它所有的子节点转换成XML
        /// </summary>
        /// <param name="xmlDoc">XML文档操作对象</param>
        /// <returns>XmlElement</returns>
        XmlElement ToXml(XmlDocument xmlDoc);

        /// <summary>
        /// 从XML初始化
        /// </summary>
        void FromXml(XmlElement xmlElement);
    }
}
