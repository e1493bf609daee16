/*
 * Looks up display texts by key in an XML file named Language.config in the project's physical
 * folder. The file is loaded once, on first use, into a dictionary that all callers share. GetText
 * reads through the Texts property, which builds the dictionary under a lock. If the file is
 * missing the dictionary is empty, so every lookup returns its key unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Portal.API
{
    /// <summary>
    /// The portal's texts by key, read from the language file Language.config beside Portal.config:
    /// &lt;texts&gt;&lt;text key="..."&gt;...&lt;/text&gt;&lt;/texts&gt;. A key the file does not hold (or no
    /// file) gives the key itself.
    /// </summary>
    public static class Language
    {
        private const string LanguageFile = "Language.config";
        /// <summary>
        /// Stays null until Texts is first read; once set it is never reloaded, so later changes to
        /// the file are not picked up.
        /// </summary>
        private static Dictionary<string, string> _texts;
        private static readonly object _lock = new object();

        public static string GetText(string key)
        {
            string text;
            // A null key skips the lookup, since Dictionary would throw on null, and null is
            // returned; for example GetText("Save") with no such entry gives "Save".
            return key != null && Texts.TryGetValue(key, out text) ? text : key;
        }

        private static Dictionary<string, string> Texts
        {
            get
            {
                // The lock ensures that requests racing on the first read load the file only once;
                // later reads still take the lock.
                lock (_lock)
                {
                    if (_texts == null)
                    {
                        _texts = Load(Config.GetProjectPhysicalPath() + LanguageFile);
                    }
                    return _texts;
                }
            }
        }

        private static Dictionary<string, string> Load(string path)
        {
            var texts = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return texts;
            }
            var document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.GetElementsByTagName("text"))
            {
                string key = element.GetAttribute("key");
                // An element without a key attribute gives an empty string and is skipped; for a
                // repeated key, the last element's text wins.
                if (key.Length > 0)
                {
                    texts[key] = element.InnerText;
                }
            }
            return texts;
        }
    }
}
