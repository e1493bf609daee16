/*
 * Reads product details from Data\Version.txt, an XML file under the application base directory,
 * once per application domain. The static constructor builds the single shared _instance, obtains
 * the document, and copies seven element texts into that instance's fields. If the file is
 * missing, it is first generated from DefaultVersionInfo values. Every instance getter reads
 * _instance rather than this, so every new XmlVersionInfo returns the same values. If any expected
 * element is missing, the static constructor throws, and every later use of the type raises
 * TypeInitializationException.
 */
using System;
using System.Xml;
using System.IO;

namespace CaltaFen.ROL.Client.WinMain
{
    public class XmlVersionInfo : IVersionInfoOper
    {
        #region 构造函数

        /// <summary>
        /// Filled only by the static constructor; the other private fields are set only on this
        /// instance.
        /// </summary>
        private static XmlVersionInfo _instance;
        private string _versionStr;
        private string _compileTime;
        private string _copyrightStr;
        private string _companyUrl;
        private string _supportTel;
        private string _companyEmail;
        private string _companyAddress;
        /// <summary>
        /// Runs before the first use of the type. The instance is created before its fields are
        /// filled, and each [0] lookup needs its tag to exist, otherwise InnerText throws on null.
        /// </summary>
        static XmlVersionInfo()
        {
            _instance = new XmlVersionInfo();
            XmlDocument doc = GetXmlDocument();
            _instance._versionStr = doc.GetElementsByTagName("VERSION")[0].InnerText;
            _instance._companyUrl = doc.GetElementsByTagName("COMPANYURL")[0].InnerText;
            _instance._copyrightStr = doc.GetElementsByTagName("COPYRIGHT")[0].InnerText;
            _instance._compileTime = doc.GetElementsByTagName("COMPILETIME")[0].InnerText;
            _instance._supportTel = doc.GetElementsByTagName("TEL")[0].InnerText;
            _instance._companyEmail = doc.GetElementsByTagName("EMAIL")[0].InnerText;
            _instance._companyAddress = doc.GetElementsByTagName("COMPANYADDRESS")[0].InnerText;
        }


        /// <summary>
        /// Creates the Data folder if needed, so the file can be written on first run.
        /// </summary>
        private static XmlDocument GetXmlDocument()
        {
            string baseFolde = AppDomain.CurrentDomain.BaseDirectory;
            string dataFolder = Path.Combine(baseFolde, "Data");
            if (!Directory.Exists(dataFolder))
            {
                Directory.CreateDirectory(dataFolder);
            }
            string path = Path.Combine(dataFolder, "Version.txt");
            XmlDocument doc = null;
            if (!File.Exists(path))
            {
                // A freshly generated document is returned as built, without reading the file
                // back.
                doc = CreateVersionXmlFile(path);
            }
            // Still null here only when the file already existed, so it is loaded from disk;
            // malformed content throws out of the static constructor.
            if (doc == null)
            {
                doc = new XmlDocument();
                doc.Load(path);
            }
            return doc;
        }

        /// <summary>
        /// 初始化Xml文件
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <returns></returns>
        private static XmlDocument CreateVersionXmlFile(string xmlPath)
        {
            // Its constructor reads version.xml, so a generated file takes its version and compile
            // time from there or from DefaultVersionInfo's literals.
            DefaultVersionInfo versionInfo = new DefaultVersionInfo();
            XmlDocument doc = new XmlDocument();
            // Produces UPDATEINFO containing one VERSIONINFO element with eight children. The tag
            // strings must match those the static constructor looks up, because lookup is by tag
            // name, not by position.
            XmlElement rootNode = doc.CreateElement("UPDATEINFO");
            XmlElement versionInfoNode = doc.CreateElement("VERSIONINFO");
            XmlElement versionNode = doc.CreateElement("VERSION");
            versionNode.InnerText = versionInfo.GetVersionStr();

            XmlElement oldEnableNode = doc.CreateElement("OLDENABLE");
            // Written as "True"; the static constructor never reads OLDENABLE back.
            oldEnableNode.InnerText = versionInfo.GetOldEnable().ToString();

            XmlElement compliteTimeNode = doc.CreateElement("COMPILETIME");
            compliteTimeNode.InnerText = versionInfo.GetCompileTime();

            XmlElement copyrightNode = doc.CreateElement("COPYRIGHT");
            copyrightNode.InnerText = versionInfo.GetCopyrightStr();

            XmlElement telephoneNode = doc.CreateElement("TEL");
            telephoneNode.InnerText = versionInfo.GetTechnicalSupportTelStr();

            XmlElement companyNode = doc.CreateElement("COMPANYURL");
            companyNode.InnerText = versionInfo.GetCompanyUrl();

            XmlElement emailNode = doc.CreateElement("EMAIL");
            emailNode.InnerText = versionInfo.GetEmail();

            XmlElement addressNode = doc.CreateElement("COMPANYADDRESS");
            addressNode.InnerText = versionInfo.GetAddress();

            rootNode.AppendChild(versionInfoNode);
            versionInfoNode.AppendChild(versionNode);
            versionInfoNode.AppendChild(oldEnableNode);
            versionInfoNode.AppendChild(compliteTimeNode);
            versionInfoNode.AppendChild(copyrightNode);
            versionInfoNode.AppendChild(telephoneNode);
            versionInfoNode.AppendChild(companyNode);
            versionInfoNode.AppendChild(emailNode);
            versionInfoNode.AppendChild(addressNode);
            doc.AppendChild(rootNode);
            // Save creates or overwrites the file at xmlPath, so the next application domain loads
            // this file instead of generating it again.
            doc.Save(xmlPath);
            return doc;
        }

        #endregion

        #region IVersionInfoOper 成员

        /// <summary>
        /// Every getter ignores this and returns the field of the shared instance set during type
        /// initialization.
        /// </summary>
        public string GetVersionStr()
        {
            return XmlVersionInfo._instance._versionStr;
        }

        public string GetCompileTime()
        {
            return XmlVersionInfo._instance._compileTime;
        }

        public string GetCopyrightStr()
        {
            return XmlVersionInfo._instance._copyrightStr;
        }

        public string GetTechnicalSupportTelStr()
        {
            return XmlVersionInfo._instance._supportTel;
        }

        public string GetCompanyUrl()
        {
            return XmlVersionInfo._instance._companyUrl;
        }

        public string GetEmail()
        {
            return XmlVersionInfo._instance._companyEmail;
        }

        public string GetAddress()
        {
            return XmlVersionInfo._instance._companyAddress;
        }

        /// <summary>
        /// 可不可以看以前报表
        /// </summary>
        /// <returns></returns>
        public bool GetOldEnable()
        {
            // This source never supplies the flag; only DefaultVersionInfo returns a value for it.
            throw new NotSupportedException();
        }
        #endregion

    }

    /// <summary>
    /// version 配置
    /// </summary>
    public class VersionXmlConst
    {
        /// <summary>
        /// 根节点的名称
        /// </summary>
        public const string RootNodeTag = "UPDATEINFO";
        /// <summary>
        /// Tag of the element that wraps all the value elements under the root.
        /// </summary>
        public const string VersionInfoTag = "VERSIONINFO";
        /// <summary>
        /// 版本号的内部节点的名称
        /// </summary>
        public const string VersionTag = "VERSION";
        /// <summary>
        /// Holds the flag that DefaultVersionInfo.GetOldEnable supplies when Version.txt is
        /// generated.
        /// </summary>
        public const string OldEnableTag = "OLDENABLE";

        /// <summary>
        /// 编译时间的内部节点的名称
        /// </summary>
        public const string CompileTimeTag = "COMPILETIME";
        /// <summary>
        /// 版权信息的内部节点的名称
        /// </summary>
        public const string CopyRightTag = "COPYRIGHT";
        /// <summary>
        /// These strings match the literals XmlVersionInfo uses to write and read TEL, COMPANYURL,
        /// EMAIL and COMPANYADDRESS in Version.txt.
        /// </summary>
        public const string TelTag = "TEL";
        public const string CompanyUrl = "COMPANYURL";
        public const string EmailTag = "EMAIL";
        public const string CompanyAddress = "COMPANYADDRESS"; 
        /// <summary>
        /// 编译时间中文标识
        /// </summary>
        public const string CompileTimeChTag = "编译时间";
        /// <summary>
        /// 版本号中文标识
        /// </summary>
        public const string VersionChTag = "版本号";


        /// <summary>
        /// version.xml 文件路径，相对于主文件安装路径,for BS
        /// </summary>
        public const string VersionFilePath = "version.xml";
    }

}
