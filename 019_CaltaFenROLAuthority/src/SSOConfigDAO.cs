/*
 * Looks up a URL by type in an XML settings file under the application's root path. It loads
 * WebConfig/SSOConfig.xml, takes the root SSOConfig element and scans its option children in
 * document order. It returns the url attribute of the first option whose type attribute equals the
 * argument. It returns an empty string when the root element is missing or no option matches.
 */
using System.Xml;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Authority
{
    public class SSOConfigDAO
    {
        public static string GetSSOConfig(string type)
        {
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading.
            xDoc.XmlResolver = null;
            string path = SettingsEngine.Current.RootPath;
            // Load throws if the file is missing or is not well-formed XML, and nothing in this
            // method catches that.
            xDoc.Load(path + @"/WebConfig/SSOConfig.xml");
            XmlNode xNode = xDoc.SelectSingleNode("SSOConfig");
            if (xNode != null)
            {
                XmlNodeList xNodeList = xNode.SelectNodes("option");
                if (xNodeList != null)
                {
                    int n = xNodeList.Count;
                    // The first matching option wins, so any later option with the same type is
                    // never read.
                    for (int i = 0; i < n; i++)
                    {
                        XmlAttributeCollection xac = xNodeList[i].Attributes;
                        if (xac["type"] != null)
                        {
                            if (xac["type"].Value == type)
                            {
                                return xac["url"].Value;
                            }
                        }
                    }
                    return string.Empty;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
