/*
 * Loads the add entries under configuration/appSettings of an XML file into a key-to-value table
 * once, at construction. Lookups are answered from that table only, so later changes to the file
 * are not seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CaltaFen.ROL.UI.Configure
{
    /// <summary>
    /// 读取应用配置文件 configuration/appSettings 中的 add 项。
    /// </summary>
    [Serializable]
    public class AppSettings
    {
        private readonly Dictionary<String, String> _settings = new Dictionary<String, String>();

        /// <summary>读取配置文件；文件为空或不存在时没有任何配置项。</summary>
        /// <param name="configFile">配置文件路径</param>
        public AppSettings(String configFile)
        {
            ConfigFile = configFile;
            if (String.IsNullOrEmpty(configFile) || !File.Exists(configFile)) return;

            var document = new XmlDocument();
            // A file that exists but is not well-formed XML makes Load throw, and the exception
            // passes out of the constructor.
            document.Load(configFile);
            var nodes = document.SelectNodes("/configuration/appSettings/add");
            if (nodes == null) return;
            foreach (XmlElement node in nodes)
            {
                var key = node.GetAttribute("key");
                if (String.IsNullOrEmpty(key)) continue;
                // Entries without a key are skipped; a repeated key keeps the last value read.
                _settings[key] = node.GetAttribute("value");
            }
        }

        /// <summary>配置文件路径。</summary>
        public String ConfigFile { get; private set; }

        /// <summary>配置项的值，没有时为 null。</summary>
        public String this[String key]
        {
            get
            {
                String value;
                // Lookups are case-sensitive, since the dictionary uses the default comparer.
                return _settings.TryGetValue(key, out value) ? value : null;
            }
        }
    }
}
