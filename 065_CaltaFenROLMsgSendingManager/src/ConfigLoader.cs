/*
 * Loads XML settings into a string dictionary in two hops. First, the root node's defaultConfig
 * attribute names a setting node. Then every attribute of the first node with that name below the
 * root is copied into the dictionary, after the defaultConfig entry itself. The file path is
 * resolved against the web application while an HTTP request is active, and against the
 * application base directory otherwise. If the file cannot be found, the dictionary is left
 * untouched and no error is raised. Any failure while reading nodes is logged on the context and
 * rethrown as a ConfigurationErrorsException that names the file.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;

namespace CaltaFen.ROL.MsgSendingManager
{
    public static class ConfigLoader
    {
        /// <summary>
        /// Entries are only added, never replaced. If a key is already present, for example
        /// defaultConfig from an earlier load into the same dictionary, Add throws and the whole
        /// load fails through the catch below.
        /// </summary>
        public static void LoadConfig(string filePath, string rootNode, Dictionary<string, string> configDic, IContext context)
        {
            try
            {
                //获取XML文档
                XmlDocument xmlDocument = GetXmlDocument(filePath);
                if (xmlDocument != null)
                {
                    LoadConfigByNode(xmlDocument, rootNode, configDic);
                }
            }
            catch (Exception ex)
            {
                // The entry is attributed to the user on the ROL context. The original message is
                // used both as the log detail and in the rethrown exception.
                LogInfo log = LogUtils.NewLogInfo(LogKind.RunTime, "读取配置文件异常", ex.Message, Context.GetRolContext(context).UserID, "消息发送模块");
                context.LogOutsideTransaction<LogInfo>(log);
                context.MarkException(new Exception());
                throw new System.Configuration.ConfigurationErrorsException(string.Format("{0}配置文件解析错误：{1}", filePath, ex.Message));
            }
        }

        //通过节点配置
        private static void LoadConfigByNode(XmlDocument xmlDocument, string nodePath, Dictionary<string, string> configDic)
        {
            XmlNode node = xmlDocument.SelectSingleNode(nodePath);
            // A root node that is missing or has no attributes is an error. LoadConfig catches
            // this exception and wraps it again with the file path.
            if (node == null || node.Attributes == null || node.Attributes.Count < 1)
            {
                throw new System.Configuration.ConfigurationErrorsException("未正确配置" + nodePath + "节点。");
            }
            string configName = string.Empty;
            if (configDic == null)
            {
                configDic = new Dictionary<string, string>();
            }
            // Only the first defaultConfig attribute with a non-empty value is used. If there is
            // none, the loop ends without adding anything and without raising an error.
            for (int i = 0; i < node.Attributes.Count; i++)
            {
                XmlAttribute attri = node.Attributes[i];
                if (attri != null)
                {
                    // The named setting node is read once, as soon as defaultConfig is seen.
                    if (attri.Name.Equals(ConstPara.DefaultConfig))
                    {
                        configName = attri.Value;
                    }
                    if (!string.IsNullOrEmpty(configName))
                    {
                        configDic.Add(ConstPara.DefaultConfig, configName);
                        GetConfigDic(xmlDocument, nodePath, configName, configDic);
                        break;
                    }
                }
            }
        }


        private static void GetConfigDic(XmlDocument xmlDocument, string nodePath, string defaultConfig, Dictionary<string, string> configDic)
        {
            // The root path and the setting name are joined with "//", so the setting node may sit
            // at any depth below the root. For example, root "/Config/Sms" and name "smsA" select
            // the first "/Config/Sms//smsA".
            XmlNode node = xmlDocument.SelectSingleNode(nodePath + ConstPara.XmlSpliter + defaultConfig);
            if (node == null || node.Attributes == null || node.Attributes.Count < 1)
            {
                throw new System.Configuration.ConfigurationErrorsException("未正确配置" + defaultConfig + "节点。");
            }
            // If the setting node has its own attribute named defaultConfig, that key is already
            // in the dictionary, so Add throws.
            foreach (XmlAttribute item in node.Attributes)
            {
                configDic.Add(item.Name, item.Value);
            }
        }

        /// <summary>
        /// 读取XML文件
        /// </summary>
        /// <param name="filePath">XML的路径</param>
        /// <returns>XmlDocument对象</returns>
        private static XmlDocument GetXmlDocument(string filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            string path = GetFilePath(filePath);
            // A null path means the file was not found. LoadConfig then skips parsing entirely.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings { IgnoreComments = true };
            using (XmlReader xmlReader = XmlReader.Create(path, xmlReaderSettings))
            {
                xmlDoc.Load(xmlReader);
            }
            return xmlDoc;
        }

        /// <summary>
        /// 获取配置文件的路径
        /// </summary>
        /// <param name="filePath">xml的路径</param>
        /// <returns>xml的真实路径</returns>
        private static string GetFilePath(string filePath)
        {
            string pathResult;
            //判断是服务端还是客户端，因为AppDomain在客户端获取不到需要的路径
            if (HttpContext.Current != null)
            {
                pathResult = HttpContext.Current.Request.MapPath(filePath);
                if (!File.Exists(pathResult))
                {
                    return null;
                }
                else
                {
                    return pathResult;
                }
            }
            // Outside a request, "~/" is removed and the remaining segments are combined onto the
            // base directory. For example, "~/Config/Msg.xml" becomes BaseDirectory combined with
            // "Config" and "Msg.xml"; empty segments from doubled slashes are dropped by the
            // split.
            filePath = filePath.Replace("~/", "");
            string[] filePaths = filePath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            pathResult = filePaths.Aggregate(AppDomain.CurrentDomain.BaseDirectory, Path.Combine);
            if (!File.Exists(pathResult))
            {
                return null;
            }
            return pathResult;
        }
    }
}
