/*
 * Keeps a local cache of client theme images in an AppThemes folder under the application
 * directory, in step with a version list served by the server. SetUrl compares the local
 * AppThemes.xml with the server's copy and marks entries with a new or changed version as
 * obsolete. It then starts a thread that downloads the obsolete images. BackUpdateThemes later
 * replaces the local version file only after that round succeeds, so images that failed stay
 * obsolete next time. All state is static and shared between the caller's thread and these worker
 * threads through the _themeLoaded and _themeFailed flags. GetImage reads the cached files and
 * waits briefly for a running download.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;

namespace CaltaFen.ROL.Client.WinMain.Common
{
   
    public class Themes
    {
        private static string _serverUrl;
        private static bool _themeLoaded;
        private static bool _themeFailed;
        private static bool _loaded;
        /// <summary>
        /// Holds the server's entries from the last SetUrl, each with its Obsolete mark; GetImage
        /// looks keys up here, so keys missing from the server list yield no image.
        /// </summary>
        private static Dictionary<string, ImgInfo> _obsoleteDic= new Dictionary<string, ImgInfo>();
        private static string _loginTopUrl;
        private static string _loginBgUrl;

        private static bool _noCfsCalc;

        /// <summary>
        /// Reflects the noCfsCalc attribute of whichever version document was parsed last, local or
        /// server.
        /// </summary>
        public static bool NoCfsCalc
        {
            get { return _noCfsCalc; }
        }

        /// <summary>
        /// Every call starts a full reload against the new server, including synchronous network
        /// requests on the caller's thread.
        /// </summary>
        public static void SetUrl(string serverUrl)
        {
            _serverUrl = serverUrl;
            Init();
        }

        public static string GetUrl()
        {
            return _serverUrl;
        }
        /// <summary>
        /// The flags are reset first so that GetImage and BackUpdateThemesAction wait for this new
        /// download round rather than a previous one.
        /// </summary>
        private static void Init()
        {
            _loaded = false;
            _themeLoaded = false;
            _themeFailed = false;
            _obsoleteDic = LoadServerVerInfo();
            _loaded = true;
            BackDownLoadThemes();
        }

        private static void BackDownLoadThemes()
        {
            var themesThread = new Thread(BackDownLoadThemesAction);
            themesThread.Start();
        }

        private static void BackDownLoadThemesAction()
        {
            foreach (var kvp in _obsoleteDic)
            {
                if (kvp.Value.Obsolete)
                {
                    try
                    {
                        using (var stream = GetUrlFileStream(GetFullUrl(kvp.Value.Url)))
                        {
                            // Stream.Null from a failed request has length 0, so this marks the
                            // failure and SaveStream2File then writes nothing.
                            if (stream.Length == 0)
                            {
                                _themeFailed = true;
                            }
                            // If the URL resolves outside the AppThemes folder, the file name is
                            // null and the save is skipped without setting _themeFailed.
                            SaveStream2File(stream, GetFullThemeFileName(kvp.Value.Url));
                        }
                    }
                    catch
                    {
                        _themeFailed = true;
                    }
                }
            }
            // This is set even when some downloads failed; waiting code must check _themeFailed
            // separately.
            _themeLoaded = true;
        }

        public static void BackUpdateThemes()
        {
            var themesThread = new Thread(BackUpdateThemesAction);
            // As a background thread, it does not keep the process alive while it is still
            // polling.
            themesThread.IsBackground = true;
            themesThread.Start();
        }


        private static void BackUpdateThemesAction()
        {
            // Waits until the image downloads have finished, and overwrites the version file only
            // if every image was fetched.
            while (!_themeLoaded)
            {
                Thread.Sleep(300);
            }
            if (_themeFailed)
            {
                return;
            }

            // The version file is written only here, so a failed round leaves the old versions on
            // disk and the same images are marked obsolete again on the next SetUrl.
            using (var stream = GetUrlFileStream(GetFullUrl("AppThemes.xml")))
            {
                SaveStream2File(stream, GetFullThemeFileName("AppThemes.xml"));
            }
        }

        /// <summary>
        /// Writes only non-empty streams with a known target, copying from the stream's current
        /// position; the MemoryStreams used here are rewound to 0 first.
        /// </summary>
        private static void SaveStream2File(Stream stream, string fileName)
        {
            if (fileName != null && stream != null && stream.Length>0)
            {
                if (File.Exists(fileName))
                {
                    // The old file is deleted so that FileMode.CreateNew cannot fail because it
                    // already exists.
                    File.Delete(fileName);
                }
                else
                {
                    // The parent directory exists whenever the file did, so it is created only in
                    // this branch.
                    var file = new FileInfo(fileName);
                    if (!file.Directory.Exists)
                    {
                        file.Directory.Create();
                    }
                }

                using (var fs = new FileStream(fileName, FileMode.CreateNew))
                {
                    int count;
                    var buffer = new byte[1024];
                    while ((count = stream.Read(buffer, 0, 1024)) > 0)
                    {
                        fs.Write(buffer, 0, count);
                    }
                }
            }
        }

        /// <summary>
        /// With no server URL, this returns null, which makes the later request fail and yield
        /// Stream.Null.
        /// </summary>
        private static string GetFullUrl(string url)
        {
            if (string.IsNullOrEmpty(_serverUrl))
            {
                return null;
            }
            // For example, server "srv/" and url "/AppThemes.xml" give
            // "srv/App_Themes/RoClient/AppThemes.xml"; slashes are trimmed on both sides to avoid
            // doubling them.
            return _serverUrl.TrimEnd('/') + "/App_Themes/RoClient/" + url.TrimStart('/');
        }

        /// <summary>
        /// Maps a server-relative path to a local file. For example, "img/a.png" becomes
        /// BaseDirectory\AppThemes\img\a.png. A path such as "../x.png" resolves outside AppThemes
        /// and returns null.
        /// </summary>
        private static string GetFullThemeFileName(string absolutePath)
        {
            var localPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppThemes"));
            var fullPath = Path.GetFullPath(Path.Combine(localPath, absolutePath.Replace("/", "\\").TrimStart('\\')));
            // The trailing backslash in the prefix keeps a sibling folder such as "AppThemesX"
            // from passing the check.
            if (!fullPath.StartsWith(localPath.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullPath;
        }


        /// <summary>
        /// Returns only the server's entries. An entry is marked obsolete when its version string
        /// differs from the local one or when it is absent locally. Local-only entries are dropped,
        /// and an unreachable server gives an empty result.
        /// </summary>
        private static Dictionary<string, ImgInfo> LoadServerVerInfo()
        {
            var localDic = LoadOldVer();
            var serverDic = LoadNewVer();
            foreach (var kvp in serverDic)
            {
                ImgInfo localInfo;
                if (localDic.TryGetValue(kvp.Key, out localInfo))
                {
                    // Versions are compared as exact strings, so "1.0" and "1" count as different
                    // and trigger a download.
                    if (!kvp.Value.Ver.Equals(localInfo.Ver))
                    {
                        kvp.Value.Obsolete = true;
                    }
                }
                else
                {
                    kvp.Value.Obsolete = true;
                }
            }
            return serverDic;
        }

        private static Dictionary<string, ImgInfo> LoadOldVer()
        {
            var verFile = GetFullThemeFileName("AppThemes.xml");
            if (!File.Exists(verFile))
            {
                return new Dictionary<string, ImgInfo>();
            }
            using (var vs = new FileStream(verFile, FileMode.Open))
            {
                return LoadVerFormStream(vs);
            }
        }

        private static Dictionary<string, ImgInfo> LoadNewVer()
        {
            if (string.IsNullOrEmpty(_serverUrl))
            {
                return new Dictionary<string, ImgInfo>();
            }
            var verStream = GetUrlFileStream(GetFullUrl("/AppThemes.xml"));
            return LoadVerFormStream(verStream);
        }

        /// <summary>
        /// Any parse error is swallowed and returns the entries read so far. For example, a
        /// duplicate id makes Add throw, so only the images listed before it are kept.
        /// </summary>
        private static Dictionary<string, ImgInfo> LoadVerFormStream(Stream stream)
        {
            var dic = new Dictionary<string,ImgInfo>();
            if (stream==Stream.Null)
            {
                return dic;
            }
            try
            {
                var serverVerXml = new XmlDocument();
                serverVerXml.XmlResolver = null;
                serverVerXml.Load(stream);
                // The attribute value is compared case-insensitively with "true"; any other value,
                // or no attribute at all, gives false.
                _noCfsCalc = serverVerXml.DocumentElement.HasAttribute("noCfsCalc") && serverVerXml.DocumentElement.Attributes["noCfsCalc"].Value.ToLower().Equals("true");

                foreach (var imgNode in serverVerXml.GetElementsByTagName("img"))
                {
                    var imgElement = imgNode as XmlElement;
                    var imgId = imgElement.GetAttribute("id");
                    dic.Add(imgId, new ImgInfo { Key = imgId, Ver = imgElement.GetAttribute("ver"), Url = imgElement.GetAttribute("url") });
                }
                return dic;
            }
            catch
            {
                // ignored
            }
            return dic;
        }

        /// <summary>
        /// Returns the whole response body in a MemoryStream rewound to 0, so callers can check
        /// Length and read from the start. A non-OK status, a null URL, a timeout or any exception
        /// all give Stream.Null.
        /// </summary>
        private static Stream GetUrlFileStream(string fileUrl)
        {
            try
            {
                var request = (HttpWebRequest)(WebRequest.Create(fileUrl));
                // Both timeouts are 500 ms, so a slow server quickly counts as a failed download.
                request.Timeout = 500;
                request.ServicePoint.ConnectionLimit = 100;
                request.ReadWriteTimeout = 500;
                request.Method = "GET";
                var response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var responseStream = response.GetResponseStream();
                    if (responseStream != null)
                    {
                        var ms = new MemoryStream();

                        int count;
                        var buffer = new byte[1024];
                        while ((count = responseStream.Read(buffer, 0, 1024)) > 0)
                        {
                            ms.Write(buffer, 0, count);
                        }
                        ms.Position = 0;
                        return ms;
                    }
                    return Stream.Null;
                }
            }
            catch
            {
                // ignored
            }
            return Stream.Null;
        }

        /// <summary>
        /// Returns null for an unknown key, a missing or unresolvable file, or unreadable image
        /// data.
        /// </summary>
        public static Image GetImage(string themeKey)
        {
            var loop = 0;
            // Waits at most 10 × 300 ms = 3 seconds for the download round, then continues and
            // reads whatever is on disk.
            while (!_themeLoaded && loop++ < 10)
            {
                Thread.Sleep(300);
            }
            try
            {
                ImgInfo info;
                if (!_obsoleteDic.TryGetValue(themeKey,out info))
                {
                    return null;
                }
                var filePath = GetFullThemeFileName(info.Url);
                var fileStream = GetFileStream(filePath);
                if (fileStream != Stream.Null)
                {
                    return Image.FromStream(fileStream);
                }
                return null;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Copies the file into memory so the file handle is closed before the caller uses the
        /// data; a missing or null path gives Stream.Null.
        /// </summary>
        private static Stream GetFileStream(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return Stream.Null;
            }
            var ms = new MemoryStream();
            int count;
            var buffer = new byte[1024];
            using (var fs = new FileStream(fileName, FileMode.Open))
            {
                while ((count = fs.Read(buffer, 0, 1024)) > 0)
                {
                    ms.Write(buffer, 0, count);
                }
            }
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Reads only the local version file and cached images, without waiting for downloads, so
        /// it works before SetUrl. It also resets NoCfsCalc to the local file's value. An output
        /// stays null when its key is missing or reading fails.
        /// </summary>
        public static void LoadLoginTop(out Image loginTop, out Image loginBackGround)
        {
            var localDic = LoadOldVer();
            loginTop = null;
            loginBackGround = null;
            try
            {
                ImgInfo info;
                if (localDic.TryGetValue(ThemesConst.LoginTop,out info))
                {
                    var filePath = GetFullThemeFileName(info.Url);
                    var fileStream = GetFileStream(filePath);
                    if (fileStream != Stream.Null)
                    {
                        loginTop = Image.FromStream(fileStream);
                    }
                }
                if (localDic.TryGetValue(ThemesConst.LoginBackground, out info))
                {
                    var filePath = GetFullThemeFileName(info.Url);
                    var fileStream = GetFileStream(filePath);
                    if (fileStream != Stream.Null)
                    {
                        loginBackGround = Image.FromStream(fileStream);
                    }
                }
            }
            catch
            {
                // ignored
            }
            

        }
        /// <summary>
        /// Url serves both as the path on the server and as the relative local file path; Obsolete
        /// is set only by LoadServerVerInfo.
        /// </summary>
        private class ImgInfo
        {
            internal string Key;
            internal string Ver;
            internal string Url;
            internal bool Obsolete;
        }
       

    }



    /// <summary>
    /// The values must match the id attributes of img elements in the version file.
    /// </summary>
    public class ThemesConst
    {
        public static string LoginTop = "loginTop";
        public static string LoginBackground = "loginBackground";
        public static string WelcomeImg ="welcomeImg";
        public static string AboutImg= "aboutImg";

        public static string MainFormMenuBackground = "mainFormMenuBackgroundImg";
    }
}
