/*
 * Holds survey module settings read from an XML file under the web application's physical root, as
 * two string dictionaries: one for the SurveyDesign section and one for the DataInput section. The
 * single instance is built on first access of Instance, whose constructor runs LoadConfig. Typed
 * properties then read values through IntResult and BoolResult, which insert a default for any
 * missing key. Because those defaults stay in the dictionaries, a later SaveConfig writes them
 * back to the same file along with the loaded values. Loading and saving both need an active
 * HttpContext to find the application path.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;

namespace CaltaFen.ROL.Survey
{
    /// <summary>
    /// 系统参数配置
    /// </summary>
    public class SystemConfig
    {

        /// <summary>
        /// Shared instance created by Instance on first access; every later caller sees the same
        /// dictionaries, including defaults added by earlier reads.
        /// </summary>
        private static SystemConfig _systemConfig;
        /// <summary>
        /// Maps element name to inner text for the SurveyDesign children; _dataInput holds the
        /// DataInput children. Both are created before loading, so they are never null.
        /// </summary>
        private Dictionary<string, string> _surveyDesign;
        private Dictionary<string, string> _dataInput;

        /// <summary>
        /// 获取系统配置
        /// </summary>
        public static SystemConfig Instance
        {
            get { return _systemConfig ?? (_systemConfig = new SystemConfig()); }
        }

        /// <summary>
        /// 系统配置
        /// </summary>
        private SystemConfig()
        {
            LoadConfig();
        }

        /// <summary>
        /// 是否显示题型
        /// </summary>
        public bool ShowTopicType
        {
            // A missing key yields true and stores "True"; any value other than a case-insensitive
            // "true" yields false.
            get { return BoolResult(_dataInput, Const.ShowTopicType, true); }
        }

        /// <summary>
        /// 0选择题显示方式，默认4列
        /// </summary>
        public int ChooseTopicRowCount
        {
            // A missing or non-numeric value yields 4; for example, "abc" is replaced by "4" in
            // the dictionary and 4 is returned.
            get { return IntResult(_surveyDesign, Const.ChooseTopicRowCount, 4); }
        }

        #region private function
        /// <summary>
        /// Adds or overwrites the key; the change stays in memory until SaveConfig runs.
        /// </summary>
        private void SetIntResult(Dictionary<string, string> dictionary, string key, int value)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value.ToString());
                return;
            }
            dictionary[key] = value.ToString();
        }
        /// <summary>
        /// Inserts the default when the key is absent and overwrites an unparseable entry with it,
        /// so afterwards the key always holds a parseable number.
        /// </summary>
        private int IntResult(Dictionary<string, string> dictionary, string key, int defaultValue)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, defaultValue.ToString());
            }
            int result;
            if (int.TryParse(dictionary[key], out result))
            {
                return result;
            }
            dictionary[key] = defaultValue.ToString();
            return defaultValue;
        }

        private void SetBoolResult(Dictionary<string, string> dictionary, string key, bool value)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value.ToString());
                return;
            }
            dictionary[key] = value.ToString();
        }
        /// <summary>
        /// Values such as "yes" or "1" are kept as they are and read as false.
        /// </summary>
        private bool BoolResult(Dictionary<string, string> dictionary, string key, bool defaultValue)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, defaultValue.ToString());
            }
            return dictionary[key].ToUpper() == "TRUE";
        }

        /// <summary>
        /// Any exception, such as a missing file, no HttpContext or malformed XML, is swallowed,
        /// leaving whatever was read before the failure, so the properties fall back to their
        /// defaults.
        /// </summary>
        private void LoadConfig()
        {
            _surveyDesign = new Dictionary<string, string>();
            _dataInput = new Dictionary<string, string>();
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                var physicalApplicationPath = HttpContext.Current.Request.PhysicalApplicationPath;
                xmlDoc.Load(physicalApplicationPath + Const.FileName);
                if (xmlDoc.DocumentElement == null)
                {
                    return;
                }
                LoadXmlElement(xmlDoc, Const.SurveyDesign, _surveyDesign);
                LoadXmlElement(xmlDoc, Const.DataInput, _dataInput);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only the first element with this name anywhere under the root is used; among its
        /// children, the first element with a given name wins and non-element nodes are skipped.
        /// </summary>
        private void LoadXmlElement(XmlDocument document, string xmlElementName, Dictionary<string, string> dictionary)
        {
            if (document.DocumentElement != null)
            {
                XmlNodeList designNode = document.DocumentElement.GetElementsByTagName(xmlElementName);
                if (designNode.Count > 0)
                {
                    var designElement = designNode[0] as XmlElement;
                    if (designElement != null)
                    {
                        XmlElement itemEllement;
                        foreach (var item in designElement.ChildNodes)
                        {
                            itemEllement = item as XmlElement;
                            if (itemEllement != null && !dictionary.ContainsKey(itemEllement.Name))
                            {
                                dictionary.Add(itemEllement.Name, itemEllement.InnerText);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds and overwrites the whole file from both dictionaries; failures here are not
        /// caught, and a key that is not a valid XML name makes CreateElement throw.
        /// </summary>
        public void SaveConfig()
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", null, null));
            XmlElement rootEnmement = xmlDoc.CreateElement(Const.SystemConfig);
            xmlDoc.AppendChild(rootEnmement);

            XmlElement surveyDesignElement = xmlDoc.CreateElement(Const.SurveyDesign);
            rootEnmement.AppendChild(surveyDesignElement);
            XmlElement dataElement = xmlDoc.CreateElement(Const.DataInput);
            rootEnmement.AppendChild(dataElement);

            XmlElement itemElement;
            foreach (var item in _surveyDesign)
            {
                itemElement = xmlDoc.CreateElement(item.Key);
                itemElement.InnerText = item.Value;
                surveyDesignElement.AppendChild(itemElement);
            }

            foreach (var item in _dataInput)
            {
                itemElement = xmlDoc.CreateElement(item.Key);
                itemElement.InnerText = item.Value;
                dataElement.AppendChild(itemElement);
            }

            var physicalApplicationPath = HttpContext.Current.Request.PhysicalApplicationPath;
            xmlDoc.Save(physicalApplicationPath + Const.FileName);
        }



        #endregion private function

    }

    /// <summary>
    /// 常数表
    /// </summary>
    internal class Const
    {
        /// <summary>
        /// 文件
        /// </summary>
        internal const string FileName = @"\Modules\Questionnaire\System.Config";
        /// <summary>
        /// 根元素
        /// </summary>
        internal const string SystemConfig = "SystemConfig";
        /// <summary>
        /// 问卷设计
        /// </summary>
        internal const string SurveyDesign = "SurveyDesign";
        /// <summary>
        /// 数据录入
        /// </summary>
        internal const string DataInput = "DataInput";
        /// <summary>
        /// 是否显示题型
        /// </summary>
        internal const string ShowTopicType = "ShowTopicType";
        /// <summary>
        /// 0选择题显示方式，默认4列
        /// </summary>
        internal const string ChooseTopicRowCount = "ChooseTopicRowCount";

    }

}
