/*
 * Extends XmlDocument so that constructing an instance loads the given file, then reads single
 * attribute values by XPath. GetPrimaryStr returns one of three results: null for empty arguments
 * or no matching node, an empty string when the node lacks the attribute, and the attribute's
 * value otherwise.
 */
using System;
using System.Xml;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    public class XmlHelper : System.Xml.XmlDocument
    {
        #region 字段

        private String _xmlpath;
        private String _filepath;
        #endregion

        #region 属性

        public String XmlPath
        {
            get { return _xmlpath; }
            set { _xmlpath = value; }
        }

        public String FilePath
        {
            get { return _filepath; }
            set { _filepath = value; }
        }
        #endregion;

        #region 构造函数
        /// <summary>
        /// 创建XML文档对象
        /// </summary> 
        /// <param name="filePath">文件地址</param>
        public XmlHelper(String filePath)
        {
            FilePath = filePath;
            // With a null resolver, Load does not fetch external DTDs or entities referenced by
            // the document.
            this.XmlResolver = null;
            // Loading happens in the constructor, so a missing or malformed file throws here and
            // no partly loaded instance is returned.
            this.Load(FilePath);
        }

        #endregion
 
        #region 获取节点中的属性
        /// <summary>
        /// 获取xml节点中的属性
        /// </summary>
        /// <param name="nodePath">xml路径</param>
        /// <param name="nodeName">属性名</param>
        /// <returns></returns>
        public string GetPrimaryStr(string nodePath, string nodeName)
        {
            if ((string.IsNullOrEmpty(nodePath)) ||(string.IsNullOrEmpty(nodeName)  ))
            {
                return null;
            }
            if (this.Equals(null))
            {
                return null;
            }
            // Only the first node matching the XPath is read, for example the first match of
            // //root//tables.
            XmlNode primaryNodes = this.SelectSingleNode(nodePath);
            if ( primaryNodes==null)
            {
                return null;
            }
            XmlNode primaryAttributes = primaryNodes.Attributes.GetNamedItem(nodeName);
            string primaryNodesValue;
            if (Equals(primaryAttributes, null))
            {
                primaryNodesValue = "";
            }
            else
            {
                primaryNodesValue = primaryAttributes.Value;
            }
            return primaryNodesValue;
        } 
        /// <summary>
        /// 获取key的名字
        /// </summary>
        /// <param name="nodePath"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string[] GetPrimaryKes(string nodePath, string tableName)
        {
            if ((string.IsNullOrEmpty(nodePath)) || (string.IsNullOrEmpty(tableName)))
            {
                return null;
            }

            return null;
        } 
        #endregion
    }
}
