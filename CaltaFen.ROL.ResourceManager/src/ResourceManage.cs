using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

namespace CaltaFen.ROL.ResourceManager
{
    /// <summary>
    /// The client's theme images. The file at xmlPath (resourceCfg.xml beside the client) lists, for
    /// each theme, the image file of each resource name:
    /// &lt;resources&gt;&lt;theme name="theme1"&gt;&lt;image name="Hide" file="AppThemes\hide.png"/&gt;&lt;/theme&gt;&lt;/resources&gt;.
    /// File paths are relative to the folder of that file. A name that the theme does not list, or
    /// whose file is missing, has no image (null).
    /// </summary>
    public static class ResourceManage
    {
        public static string xmlPath;

        public static string ThemeName;

        private static readonly Dictionary<string, Image> _images = new Dictionary<string, Image>();

        public static Image GetImage(string name)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(xmlPath) || !File.Exists(xmlPath))
                return null;

            lock (_images)
            {
                string key = xmlPath + "|" + ThemeName + "|" + name;
                Image image;
                if (!_images.TryGetValue(key, out image))
                {
                    string file = FindFile(name);
                    image = file != null && File.Exists(file) ? Image.FromStream(new MemoryStream(File.ReadAllBytes(file))) : null;
                    _images[key] = image;
                }
                return image;
            }
        }

        private static string FindFile(string name)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);
            foreach (XmlElement theme in doc.GetElementsByTagName("theme"))
            {
                if (theme.GetAttribute("name") != ThemeName)
                    continue;
                foreach (XmlElement image in theme.GetElementsByTagName("image"))
                {
                    if (image.GetAttribute("name") == name)
                        return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(xmlPath)),
                            image.GetAttribute("file").Replace('\\', Path.DirectorySeparatorChar));
                }
            }
            return null;
        }
    }
}
