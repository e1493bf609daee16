/*
 * Reads the portal layout settings from four XML files under
 * ~/Controls/PortalIndexModules/LayOutConfig. The root element of each file carries one of the
 * four section names. GetAll picks the file by section name, loads it from disk on every call and
 * returns the root's child nodes. Each Get*Info method scans those children for the first whose
 * "id" attribute equals the argument. It copies chosen attributes into a new dictionary and
 * returns null when nothing matches. All paths are resolved in field initializers through
 * HttpContext.Current, so an instance can only be built while a request is in progress.
 */
using System.Collections.Generic;
using System.Xml;
using System.Web;

namespace CaltaFen.ROL.UI.PortalIndexModules.Common
{
    public class LayoutTypeController
    {
        private const string LayoutStyle="LayoutStyle";
        private const string LayoutType = "LayoutType";
        private const string ModuleType = "ModuleType";
        private const string PortalSetting = "PortalSetting";
        /// <summary>
        /// If HttpContext.Current is null, as outside a request, the constructor throws
        /// NullReferenceException.
        /// </summary>
        private readonly string _layoutPath = HttpContext.Current.Server.MapPath("~/Controls/PortalIndexModules/LayOutConfig/LayoutType.config");
        private readonly string _layStylePath = HttpContext.Current.Server.MapPath("~/Controls/PortalIndexModules/LayOutConfig/LayoutStylecfg.config");
        private readonly string _modulePath = HttpContext.Current.Server.MapPath("~/Controls/PortalIndexModules/LayOutConfig/ModuleConfig.config");
        private readonly string _portalPath = HttpContext.Current.Server.MapPath("~/Controls/PortalIndexModules/LayOutConfig/PortalSetting.config");
        public List<XmlNode> GetAllLayoutType()
        {
            return GetAll(LayoutType);
        }
        public List<XmlNode> GetAllLayoutStyle()
        {
            return GetAll(LayoutStyle);
        }
        public List<XmlNode> GetAllModuleType()
        {
            return GetAll(ModuleType);
        }
        public List<XmlNode> GetAllPortalSetting()
        {
            return GetAll(PortalSetting);
        }
        private XmlNode GetLayoutXmlDocument()
        {
            return GetDocument(_layoutPath, LayoutType);
        }
        private XmlNode GetModuleTypeDocument()
        {
            return GetDocument(_modulePath, ModuleType);
        }
        private XmlNode GetLayoutStyleDocument()
        {
            return GetDocument(_layStylePath, LayoutStyle);
        }
        private XmlNode GetPortalSettingDocument()
        {
            return GetDocument(_portalPath, PortalSetting);
        }
        private XmlNode GetDocument(string xmlfile, string nodename)
        {
            XmlDocument xml = new XmlDocument();
            // With no resolver, external resources the file refers to, such as a DTD, are not
            // fetched.
            xml.XmlResolver = null;
            xml.Load(xmlfile);
            // A bare name evaluated on the document matches only a root element of that name; a
            // different root name gives null.
            return xml.SelectSingleNode(nodename);
        }
        public List<XmlNode> GetAll(string type)
        {
            List<XmlNode> nodelist = new List<XmlNode>();
            XmlNode xmlnode = null;
            // An unknown section name leaves xmlnode null, so the result is an empty list.
            switch (type)
            {
                case LayoutType:
                    xmlnode = GetLayoutXmlDocument();
                    break;
                case LayoutStyle:
                    xmlnode = GetLayoutStyleDocument();
                    break;
                case ModuleType:
                    xmlnode = GetModuleTypeDocument();
                    break;
                case PortalSetting:
                    xmlnode = GetPortalSettingDocument();
                    break;
            }
            if (xmlnode != null && xmlnode.HasChildNodes)
            {
                // Children are returned as-is and in document order, not only elements.
                XmlNodeList childnodelist = xmlnode.ChildNodes;
                if (childnodelist.Count > 0)
                {
                    for (int i = 0; i < childnodelist.Count; i++)
                    {
                        nodelist.Add(childnodelist[i]);
                    }
                }
            }
            return nodelist;
        }
        /// <summary>
        /// Matching uses ordinary case-sensitive string equality. A match yields the keys "id",
        /// "value" and "styleclass".
        /// </summary>
        public Dictionary<string, string> GetLayoutStyleInfo(string layoutstylename)
        {
            List<XmlNode> AllLayoutStyle = GetAllLayoutStyle();
            if (AllLayoutStyle.Count > 0)
            {
                foreach (XmlNode item in AllLayoutStyle)
                {
                    if (item.Attributes["id"] != null && item.Attributes["id"].Value == layoutstylename)
                    {
                        string id = item.Attributes["id"].Value;
                        string value = item.Attributes["value"].Value;
                        string styleclass = item.Attributes["styleclass"].Value;
                        Dictionary<string, string> dic = new Dictionary<string, string>() { { "id", id }, { "value", value }, { "styleclass", styleclass } };
                        return dic;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// The "html" entry is the inner text of the matched node's first child, so the layout's
        /// template markup must be that first child.
        /// </summary>
        public Dictionary<string, string> GetLayoutInfo(string layoutname)
        {
            List<XmlNode> AllLayoutType = GetAllLayoutType();
            if (AllLayoutType.Count > 0)
            {
                foreach (XmlNode item in AllLayoutType)
                {
                    if (item.Attributes["id"] != null && item.Attributes["id"].Value == layoutname)
                    {
                        string id = item.Attributes["id"].Value;
                        string value = item.Attributes["value"].Value;
                        string html = item.FirstChild.InnerText;
                        Dictionary<string, string> dic = new Dictionary<string, string>() { { "id", id }, { "value", value }, { "html", html } };
                        return dic;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// The "noticetype" entry falls back to "0" when the attribute is absent.
        /// </summary>
        public Dictionary<string, string> GetModuleTypeInfo(string modulename)
        {
            List<XmlNode> AllModuletype = GetAllModuleType();
            if (AllModuletype.Count > 0)
            {
                foreach (XmlNode item in AllModuletype)
                {
                    if (item.Attributes["id"] != null && item.Attributes["id"].Value == modulename)
                    {
                        string id = item.Attributes["id"].Value;
                        string text = item.Attributes["text"].Value;
                        string src = item.Attributes["src"].Value;
                        string editsrc = item.Attributes["editsrc"].Value;
                        string noticetype = item.Attributes["noticetype"] != null ? item.Attributes["noticetype"].Value : "0";//消息公告显示类型，使用部件时只作为参考
                        Dictionary<string, string> dic = new Dictionary<string, string>() { { "id", id }, { "text", text }, { "src", src }, { "editsrc", editsrc },{ "noticetype",noticetype } };
                        return dic;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// A node only matches when it has both the requested id and a SettingParam attribute; the
        /// result has the single key "SettingParam".
        /// </summary>
        public Dictionary<string, string> GetPortalSettingInfo(string portalsettingname)
        {
            List<XmlNode> AllPortalSetting = GetAllPortalSetting();
            if (AllPortalSetting.Count > 0)
            {
                foreach (XmlNode item in AllPortalSetting)
                {
                    if (item.Attributes["id"] != null && item.Attributes["id"].Value == portalsettingname && item.Attributes["SettingParam"] != null && item.Attributes["SettingParam"].Value != null)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>() { { "SettingParam", item.Attributes["SettingParam"].Value } };
                        return dic;
                    }
                }
            }
            return null;
        }
    }
}
