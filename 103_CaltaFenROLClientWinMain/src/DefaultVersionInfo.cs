/*
 * Provides a BinaryFormatter round trip between objects and byte arrays, and version details with
 * built-in defaults. DefaultVersionInfo parses version.xml from the application base directory
 * once, in its constructor. Only the version string and compile time are read from that document,
 * by the Chinese tag names in VersionXmlConst; the other getters return fixed text.
 */
using System;
using System.Xml;
using System.IO;

namespace CaltaFen.ROL.Client.WinMain
{
    public class SerializeHelper
    {
        /// <summary>
        /// BinaryFormatter needs the object graph to be marked serializable, otherwise it throws;
        /// ToArray returns only the bytes actually written.
        /// </summary>
        public static byte[] Serialize(object obj)
        {
            MemoryStream memStream = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            binFormatter.Serialize(memStream, obj);
            return memStream.ToArray();
        }
        /// <summary>
        /// The buffer must hold a complete stream produced by Serialize; the caller casts the
        /// returned object back to its own type.
        /// </summary>
        public static object Deserialize(byte[] buffer)
        {
            MemoryStream memStream = new MemoryStream(buffer);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormatter =
               new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            return binFormatter.Deserialize(memStream);
        }
    }

    public class DefaultVersionInfo : IVersionInfoOper
    {
        /// <summary>
        /// Stays null when version.xml did not exist at construction, and both XML-backed getters
        /// test for that.
        /// </summary>
        private XmlDocument xmlDoc;
        /// <summary>
        /// 类似Java的工厂
        /// </summary>
        /// <returns></returns>
        public static DefaultVersionInfo CreateInstance()
        {
            // Each call builds a new instance, so each call checks for and parses version.xml
            // again.
            return new DefaultVersionInfo();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DefaultVersionInfo()
        {
            string baseFolder = AppDomain.CurrentDomain.BaseDirectory;
            string filePath = System.IO.Path.Combine(baseFolder, "version.xml");
            if (System.IO.File.Exists(filePath))
            {
                xmlDoc = new XmlDocument();
                // Load sits outside any try, so a malformed version.xml makes the constructor
                // itself throw.
                xmlDoc.Load(filePath);
                
            }
        }

        /// <summary>
        /// 取得版本号信息
        /// </summary>
        /// <returns></returns>
        public string GetVersionStr()
        {
            try
            {
                if(xmlDoc != null)
                {
                    // Takes the first element with this tag anywhere in the document; if there is
                    // none, the indexer yields null, InnerText throws, and the empty catch drops
                    // through to the default.
                    return xmlDoc.GetElementsByTagName(VersionXmlConst.VersionChTag)[0].InnerText;
                }
            }
            catch (System.Exception ex)
            {
               
            }
            // Returned when the file is missing, the tag is absent, or the lookup throws.
            return "1.0.0.0";
        }
        /// <summary>
        /// 取得编译时间信息
        /// </summary>
        /// <returns></returns>
        public string GetCompileTime()
        {
            try
            {
                if (xmlDoc != null)
                {
                    return xmlDoc.GetElementsByTagName(VersionXmlConst.CompileTimeChTag)[0].InnerText;
                }
            }
            catch (System.Exception ex)
            {
            }
            // Same fallback path as GetVersionStr, keyed on the compile-time tag.
            return "2010-09-01 18:00:00";

        }

        /// <summary>
        /// 取得版权信息
        /// </summary>
        /// <returns></returns>
        public string GetCopyrightStr()
        {
            return "示例软件有限公司·版权所有";
        }
        /// <summary>
        /// 取所有技术支持电话信息
        /// </summary>
        /// <returns></returns>
        public string GetTechnicalSupportTelStr()
        {
            return "010-00000000-0";
        }
        
        /// <summary>
        /// 取公司网址信息
        /// </summary>
        /// <returns></returns>
        public string GetCompanyUrl()
        {
            return "www.vendor.example";
        }
        /// <summary>
        /// 取email信息
        /// </summary>
        /// <returns></returns>
        public string GetEmail()
        {
            return "support@vendor.example";
        }

        /// <summary>
        /// 取得公司地址
        /// </summary>
        /// <returns></returns>
        public string GetAddress()
        {
            return "示例市示例区示例路1号（000000）";
        }

        /// <summary>
        /// 可不可以看以前报表
        /// </summary>
        /// <returns></returns>
        public bool GetOldEnable()
        {
            // XmlVersionInfo writes this value, as "True", into the OLDENABLE element of a newly
            // generated Version.txt.
            return true;
        }
    }
}
