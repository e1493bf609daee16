/*
 * Reads and writes three boolean settings in BMConfig.xml, which sits next to the running
 * executable. Every getter and setter calls LoadData, which reads the file fresh from disk, or
 * first writes a default file if none exists. Each setter then changes one element and saves the
 * whole document right away, so settings written by other calls are kept. Getters return a
 * built-in default when an element is absent. Values are written as "True"/"False" text, or as
 * lowercase "true"/"false" where a bool is passed directly as element content. Convert.ToBoolean
 * accepts both forms, and any other text makes it throw FormatException.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace CaltaFen.ROL.BM.Common
{
    public class BMConfigController
    {
        /// <summary>
        /// Set once by the constructor and used for every load and save.
        /// </summary>
        private string filePath = "";

        public BMConfigController()
        {
            var exePath = Application.ExecutablePath;
            // Keeps the trailing backslash, so the file name can be appended directly; for example
            // C:\App\x.exe gives C:\App\BMConfig.xml.
            var exePathLocation = exePath.Substring(0, exePath.LastIndexOf("\\") + 1);
            var configFileName = "BMConfig.xml";
            filePath = exePathLocation + configFileName;
        }

        /// <summary>
        /// 获取配置xml文件的根节点
        /// </summary>
        /// <returns></returns>
        public XDocument LoadData()
        {
            XDocument xmlDoc;
            //如果配置文件存在，则读取文件的根节点；
            if (File.Exists(filePath))
            {
                // The file is parsed on each call with no caching, and malformed XML makes
                // XDocument.Load throw.
                xmlDoc = XDocument.Load(filePath);
                return xmlDoc;
            }

            //如果未找到配置文件，则定义一个标准的配置xml并保存到文件
            xmlDoc = new XDocument(new XElement("BMConfig", ""));
            xmlDoc.Declaration = new XDeclaration("1.0", "utf-8", "true");

            // The default file holds publish/CheckParam = false, formula/formulaCodeGetFromServer
            // = true and form/fixFormShortCutEnabled = true.
            XElement childPublish = new XElement("publish",
                             new XElement("CheckParam", false));
            XElement childFormula = new XElement("formula",
                             new XElement("formulaCodeGetFromServer", true));

            XElement childForm = new XElement("form",
                 new XElement("fixFormShortCutEnabled", true));

            xmlDoc.Element("BMConfig").Add(childPublish);
            xmlDoc.Element("BMConfig").Add(childFormula);
            xmlDoc.Element("BMConfig").Add(childForm);
            xmlDoc.Save(filePath);
            return xmlDoc;
        }

        /// <summary>
        /// 设置发布前检查参数数据表的持久化配置
        /// </summary>
        /// <param name="needCheck"></param>
        public void SetCheckParamBeforePublish(bool needCheck)
        {
            XDocument xmlDoc = LoadData();
            XElement bmConfig = xmlDoc.Element("BMConfig");
            XElement publishConfig = bmConfig.Element("publish");
            // Creates whichever of the section or the element is missing, then sets the value.
            if (publishConfig != null)
            {
                XElement checkParam = publishConfig.Element("CheckParam");
                if (checkParam != null)
                {
                    checkParam.Value = needCheck.ToString();
                }
                else
                {
                    checkParam = new XElement("CheckParam", needCheck.ToString());
                    publishConfig.Add(checkParam);
                }
            }
            else
            {
                publishConfig = new XElement("publish",
                     new XElement("CheckParam", needCheck));
                bmConfig.Add(publishConfig);
            }

            // Saving straight away means a later LoadData in another method sees this value.
            xmlDoc.Save(filePath);
        }

        /// <summary>
        /// 设置公式编码是否从服务器读取的持久化配置
        /// </summary>
        /// <param name="getFromServer"></param>
        public void SetFormulaCodeGetFromServer(bool getFromServer)
        {
            XDocument xmlDoc = LoadData();
            XElement bmConfig = xmlDoc.Element("BMConfig");
            XElement formulaConfig = bmConfig.Element("formula");
            if (formulaConfig != null)
            {
                XElement formulaCodeGetFromServer = formulaConfig.Element("formulaCodeGetFromServer");
                if (formulaCodeGetFromServer != null)
                {
                    formulaCodeGetFromServer.Value = getFromServer.ToString();
                }
                else
                {
                    formulaCodeGetFromServer = new XElement("formulaCodeGetFromServer", getFromServer.ToString());
                    formulaConfig.Add(formulaCodeGetFromServer);
                }
            }
            else
            {
                formulaConfig = new XElement("formula",
                             new XElement("formulaCodeGetFromServer", getFromServer.ToString()));
                bmConfig.Add(formulaConfig);
            }

            xmlDoc.Save(filePath);
        }

        /// <summary>
        /// 设置是否启用无任务区域快捷键
        /// </summary>
        /// <param name="shortCutEnabled"></param>
        public void SetFixUnlinkedFormsShortCutEnabled(bool shortCutEnabled)
        {
            XDocument xmlDoc = LoadData();
            XElement bmConfig = xmlDoc.Element("BMConfig");
            XElement formConfig = bmConfig.Element("form");
            if (formConfig != null)
            {
                XElement fixFormShortCutEnabled = formConfig.Element("fixFormShortCutEnabled");
                if (fixFormShortCutEnabled != null)
                {
                    fixFormShortCutEnabled.Value = shortCutEnabled.ToString();
                }
                else
                {
                    fixFormShortCutEnabled = new XElement("fixFormShortCutEnabled", shortCutEnabled.ToString());
                    formConfig.Add(fixFormShortCutEnabled);
                }
            }
            else
            {
                formConfig = new XElement("form",
                             new XElement("fixFormShortCutEnabled", shortCutEnabled.ToString()));
                bmConfig.Add(formConfig);
            }

            xmlDoc.Save(filePath);
        }

        /// <summary>
        /// 获取发布前检查参数数据表的持久化配置
        /// </summary>
        /// <returns></returns>
        public bool GetCheckParamBeforePublish()
        {
            // A file that lacks CheckParam reads as true here, even though a freshly created
            // default file stores false.
            var flag = true;
            XDocument xmlDoc = LoadData();
            XElement bmConfig = xmlDoc.Element("BMConfig");
            if (bmConfig != null)
            {
                XElement publishConfig = bmConfig.Element("publish");
                if (publishConfig != null)
                {
                    XElement checkParam = publishConfig.Element("CheckParam");
                    if (checkParam != null)
                    {
                        flag = Convert.ToBoolean(checkParam.Value);
                    }
                }
            }
            return flag;
        }
        
        /// <summary>
        /// 获取公式编码是否从服务器读取的持久化配置
        /// </summary>
        /// <returns></returns>
        public bool GetFormulaCodeGetFromServer()
        {
            // Missing root, section or element all read as true, the same as the default file's
            // value.
            var flag = true;
            XDocument xmlDoc = LoadData();
            XElement bmConfig = xmlDoc.Element("BMConfig");
            if (bmConfig != null)
            {
                XElement formulaConfig = bmConfig.Element("formula");
                if (formulaConfig != null)
                {
                    XElement formulaCodeGetFromServer = formulaConfig.Element("formulaCodeGetFromServer");
                    if (formulaCodeGetFromServer != null)
                    {
                        flag = Convert.ToBoolean(formulaCodeGetFromServer.Value);
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 是否启用无任务区域快捷键
        /// </summary>
        /// <returns></returns>
        public bool GetFixUnlinkedFormsShortCutEnabled()
        {
            // Unlike the other getters, a missing element or section is added with False and saved
            // before returning false. A missing BMConfig root returns false without writing
            // anything.
            var flag = false;
            XDocument xmlDoc = LoadData();
            XElement bmConfig = xmlDoc.Element("BMConfig");
            if (bmConfig != null)
            {
                XElement formConfig = bmConfig.Element("form");
                if (formConfig != null)
                {
                    XElement fixShortCutEnabled = formConfig.Element("fixFormShortCutEnabled");
                    if (fixShortCutEnabled != null)
                    {
                        flag = Convert.ToBoolean(fixShortCutEnabled.Value);
                    }
                    else
                    {
                        fixShortCutEnabled = new XElement("fixFormShortCutEnabled", false.ToString());
                        formConfig.Add(fixShortCutEnabled);
                        xmlDoc.Save(filePath);
                        return false;
                    }
                }
                else
                {
                    formConfig = new XElement("form",
                        new XElement("fixFormShortCutEnabled", false.ToString()));
                    bmConfig.Add(formConfig);
                    xmlDoc.Save(filePath);
                    return false;
                }
            }
            return flag;
        }
    }
}
