/*
 * Reads and updates this module's XML settings file, and reads two module parameters from the
 * portal. Every file method loads a fresh XmlDocument from the path fixed in the constructor. It
 * then finds one section with a descendant:: XPath and turns that section's option elements into a
 * dictionary or a single string, so nothing is cached between calls. All file access, across every
 * instance, runs under one static lock, so within one process an update's load-modify-save cannot
 * interleave with a read. GetManageMode and GetDefaultTask do not touch the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Web;

using CaltaFen.Framework.Asm;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class ConfigureManager
    {
        /// <summary>
        /// Static, so the lock is shared by all instances; callers that create a new
        /// ConfigureManager per call, as SubSystemModel does, are still serialized.
        /// </summary>
        private static readonly Object LockFlag = new object();
        private readonly string _filePath;

        public ConfigureManager()
        {
            var rootPath = SettingsEngine.Current.RootPath;
            // Only the path is fixed here; the file itself is read again on every call.
            _filePath = rootPath + "/Modules/SubSysAndSubjectManager/ConfigureFile.xml";
        }

        /// <summary>
        /// 获取枚举连接代码
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetLinkEnumCode()
        {
            lock (LockFlag)
            {
                var dict = new Dictionary<string, string>();

                var doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                doc.XmlResolver = null;
                doc.Load(_filePath);
                // Takes the first EnumLink element at any depth; if there is none, an empty
                // dictionary is returned.
                var root = doc.SelectSingleNode("descendant::EnumLink");
                if (root != null)
                {
                    // Only direct option children of the section are read.
                    var nodes = root.SelectNodes("option");
                    if (nodes == null) return null;
                    foreach (XmlNode node in nodes)
                    {
                        var key = node.Attributes["Key"];
                        var enumCode = node.Attributes["EnumCode"];
                        // Options lacking either attribute are skipped silently.
                        if (key != null && enumCode != null)
                        {
                            // Dictionary.Add throws ArgumentException on a repeated Key, so two
                            // options with the same Key make the whole call fail.
                            dict.Add(key.InnerText, enumCode.InnerText);
                        }
                    }
                }
                // Empty when the section is missing or has no option carrying both attributes.
                return dict;
            }
        }

        /// <summary>
        /// 更新枚举连接代码
        /// </summary>
        public void UpdateLinkEnumCode(string code, string value)
        {
            lock (LockFlag)
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(_filePath);
                XmlNode root = doc.SelectSingleNode("descendant::EnumLink");
                // Walks every child of the section; each child whose Key equals code gets the new
                // EnumCode, and if none matches the file is saved unchanged.
                foreach (XmlNode child in root)
                {
                    var element = (XmlElement)child;
                    if (element.GetAttribute("Key") == code)
                    {
                        element.SetAttribute("EnumCode", value);
                    }
                }
                // Saving inside the lock keeps readers in this process from loading a half-updated
                // file.
                doc.Save(_filePath);
            }
        }

        /// <summary>
        /// 获取应用字段
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetApplyField()
        {
            lock (LockFlag)
            {
                var dict = new Dictionary<string, string>();

                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(_filePath);
                var root = doc.SelectSingleNode("descendant::ApplyField");
                if (root != null)
                {
                    var nodes = root.SelectNodes("option");
                    if (nodes == null) return null;
                    foreach (XmlNode node in nodes)
                    {
                        // Same shape as GetLinkEnumCode, but keyed by TaskCode with FieldCode as
                        // the value; a repeated TaskCode throws.
                        var key = node.Attributes["TaskCode"];
                        var enumCode = node.Attributes["FieldCode"];
                        if (key != null && enumCode != null)
                        {
                            dict.Add(key.InnerText, enumCode.InnerText);
                        }
                    }
                }
                return dict;
            }
        }

        /// <summary>
        /// 获取省份级过滤表达式
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetProvFilterExps()
        {
            lock (LockFlag)
            {
                var dict = new Dictionary<string, string>();

                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(_filePath);
                var root = doc.SelectSingleNode("descendant::ProvFilterExp");
                if (root != null)
                {
                    var nodes = root.SelectNodes("option");
                    if (nodes == null) return null;
                    foreach (XmlNode node in nodes)
                    {
                        // Maps TaskCode to FilterExp; a repeated TaskCode throws from
                        // Dictionary.Add.
                        var taskCode = node.Attributes["TaskCode"];
                        var filterExp = node.Attributes["FilterExp"];
                        if (taskCode != null && filterExp!=null)
                        {
                            dict.Add(taskCode.InnerText, filterExp.InnerText);
                        }
                    }
                }
                return dict;
            }
        }

        /// <summary>
        /// 获取工作流表单
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetBusinessModeForms()
        {
            lock (LockFlag)
            {
                var dict = new Dictionary<string, string>();

                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(_filePath);
                var root = doc.SelectSingleNode("descendant::BusinessModeForms");
                if (root != null)
                {
                    var nodes = root.SelectNodes("option");
                    if (nodes == null) return null;
                    foreach (XmlNode node in nodes)
                    {
                        var taskCode = node.Attributes["TaskCode"];
                        // FormCodes is a comma-separated list that callers split, e.g. "A,B"
                        // yields the form codes A and B.
                        var formCodes = node.Attributes["FormCodes"];
                        if (taskCode != null && formCodes != null)
                        {
                            dict.Add(taskCode.InnerText, formCodes.InnerText);
                        }
                    }
                }
                return dict;
            }
        }

        /// <summary>
        /// 获取单位代码过滤表达式
        /// </summary>
        /// <returns></returns>
        public string GetDWDMFilterExp()
        {
            // Returned as is when the section is missing.
            string filterExp = string.Empty;
            
            lock (LockFlag)
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(_filePath);
                var root = doc.SelectSingleNode("descendant::DWDMFilterExp");
                if (root == null)
                    return filterExp;

                // XmlElement.GetAttribute returns an empty string when FilterExp is absent, so
                // this method does not return null.
                filterExp = ((XmlElement)root).GetAttribute("FilterExp");
            }

            return filterExp;
        }

        /// <summary>
        /// 获取管理模式
        /// </summary>
        /// <param name="tabRef"></param>
        /// <param name="moduleRef"></param>
        /// <returns>管理模式(1:固定任务；2：选择任务)</returns>
        public int GetManageMode(string tabRef, string moduleRef)
        {
            // Reads the parameter list configured for this tab and module; the first entry holds
            // the manage mode.
            var paras = global::Portal.API.Module.GetModuleParas(tabRef, moduleRef);
            if (paras.Count < 1)
            {
                // -1 signals that no parameter is configured.
                return -1;
            }
            else
            {
                // Keeps the text before the first '(' and parses it, e.g. a value "2(abc)" gives
                // 2. A value without '(' is parsed whole, and non-numeric text throws
                // FormatException.
                return int.Parse(paras[0].value.Split('(')[0]);
            }
        }

        /// <summary>
        /// 获取缺省任务
        /// </summary>
        /// <param name="tabRef"></param>
        /// <param name="moduleRef"></param>
        /// <returns>省级表单录入模式(1:枚举任务；2：处理下级数据)</returns>
        public int GetDefaultTask(string tabRef, string moduleRef)
        {
            var paras = global::Portal.API.Module.GetModuleParas(tabRef, moduleRef);
            // Needs at least two parameters, because the default task is the second entry.
            if (paras.Count < 2)
            {
                return -1;
            }
            else
            {
                // Parsed the same way as the manage mode, e.g. "1(abc)" gives 1.
                return int.Parse(paras[1].value.Split('(')[0]);
            }
        }
    }
}
