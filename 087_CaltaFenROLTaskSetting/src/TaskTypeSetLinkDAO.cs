/*
 * Reads the list of task parameter setting pages from an XML file under the application root.
 * SetLinkInfo loads Modules/TaskSetting/TaskTypeSetLink.xml below SettingsEngine.Current.RootPath,
 * takes the option children of the ParamSetPage root element, and turns each one into a
 * SetLinkInfoDefine built from six attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using  CaltaFen.Nep;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.TaskSetting
{
    public class TaskTypeSetLinkDAO
    {
        public static List<SetLinkInfoDefine> SetLinkInfo()
        {
            List<SetLinkInfoDefine> aSetLinkInfoDefine = new List<SetLinkInfoDefine>();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            doc.XmlResolver = null;
            String assemblyConfigPath = SettingsEngine.Current.RootPath;
            // Load throws if the file is missing or is not well-formed XML; nothing is cached, so
            // each call rereads the file.
            doc.Load(assemblyConfigPath + "/Modules/TaskSetting/TaskTypeSetLink.xml");
            XmlNode xnSetLink;
            XmlNodeList xnRules;
            xnSetLink = doc.SelectSingleNode("ParamSetPage");
            if (xnSetLink != null)
            {
                xnRules = xnSetLink.SelectNodes("option");
                if (xnRules != null)
                {
                    foreach (XmlNode xnRule in xnRules)
                    {
                        // A missing attribute becomes an empty string instead of failing, and
                        // values are passed on as raw text, so a Width of "300" stays the string
                        // "300".
                        String Key = xnRule.Attributes["Key"] == null ? String.Empty : xnRule.Attributes["Key"].InnerText;
                        String Description = xnRule.Attributes["Description"] == null ? String.Empty : xnRule.Attributes["Description"].InnerText;
                        String Width = xnRule.Attributes["Width"] == null ? String.Empty : xnRule.Attributes["Width"].InnerText;
                        String Height = xnRule.Attributes["Height"] == null ? String.Empty : xnRule.Attributes["Height"].InnerText;
                        String IsPrivate = xnRule.Attributes["IsPrivate"] == null ? String.Empty : xnRule.Attributes["IsPrivate"].InnerText;
                        String SetLink = xnRule.Attributes["SetLink"] == null ? String.Empty : xnRule.Attributes["SetLink"].InnerText;

                        SetLinkInfoDefine linkInfo = new SetLinkInfoDefine(Key, Description, Width, Height, IsPrivate, SetLink);
                        aSetLinkInfoDefine.Add(linkInfo);
                    }
                }
            }
            // The list is empty when the root element is not ParamSetPage or has no option
            // children.
            return aSetLinkInfoDefine;
        }

    }
}
