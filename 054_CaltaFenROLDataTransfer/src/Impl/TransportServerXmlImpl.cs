/*
 * Loads a stored server XML file, strips the t and dbf attributes from every node that the field
 * XPath from ServerXmlNode matches, and returns the trimmed markup as a string. One overload also
 * writes the trimmed document to a new file before returning it. Both go through GetDocument, so
 * load or parse errors surface as a DataUpDownLoadException that carries the original message.
 */
using System;
using CaltaFen.ROL.DataTransfer.Interface;
using System.Xml;
using CaltaFen.ROL.DataTransfer.PublicClass;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    public class TransportServerXmlImpl : ITransportServerXml
    {

        /// <summary>
        /// 读取的Xml返回串     
        /// </summary>
        public string GetSimpleServerXml(string serverXmlPath)
        {
            XmlDocument document = GetDocument(serverXmlPath);
            return document.InnerXml;
        }

        /// <summary>
        /// 保存服务器的信息文件，并返回xml 串
        /// </summary>
        public string GetSimpleServerXml(string serverXmlPath, string savePath)
        {
            XmlDocument document = GetDocument(serverXmlPath);
            System.IO.FileStream myFs = null;
            try
            {
                // CreateNew fails when savePath already exists; that failure and any write error
                // become the same generic DataUpDownLoadException, so the original reason is not
                // kept.
                using (myFs = new System.IO.FileStream(savePath, System.IO.FileMode.CreateNew))
                {
                    document.Save(myFs);
                    return document.InnerXml;
                } 
            }
            catch (Exception)
            {
                throw new DataUpDownLoadException("保存XML文件出错");
            }
        }

        //获取精简的
        private XmlDocument GetDocument(string serverXmlPath)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(serverXmlPath);

                // RemoveNamedItem returns null when the attribute is absent, so fields without t
                // or dbf pass through unchanged.
                XmlNodeList fieldNodes = XmlNodeOper.FindAllNodeByXPath(ServerXmlNode.GetTagField(), document);
                foreach (XmlNode n in fieldNodes)
                {
                    n.Attributes.RemoveNamedItem("t");
                    n.Attributes.RemoveNamedItem("dbf");
                }

                return document;
            }
            catch (Exception ex)
            {
                //源XML文件读取失败
                throw new DataUpDownLoadException(ex.Message);
            }
        }
    }
}
