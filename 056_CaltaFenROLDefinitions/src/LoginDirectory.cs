/*
 * Lays out and maintains the folders behind the login page. Each constructor call resolves the
 * application root, stores the physical paths of the template, upload, photo, unzip and login
 * folders in static fields, and creates any folder that is missing. GetFileVersions reads a
 * Version.xml manifest from four of those folders into LoginTemplate entries, and UpdateVersionXml
 * writes such a manifest back for a folder chosen by key. The paths and the two lookup
 * dictionaries are static, so all instances share them. Each dictionary is built on its first
 * access from whatever the static paths hold at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 登录界面所需目录路径
    /// </summary>
    public class LoginDirectory
    {
        /// <summary>
        /// 默认模板文件夹
        /// </summary>
        public const string DefaultTemplateDic = "Default";
        /// <summary>
        /// 用户自定义文件夹
        /// </summary>
        public const string CustomUploadDic = "UserDefined";
        /// <summary>
        /// 当前模板文件夹
        /// </summary>
        public const string CurrentTemplateDic = "Current";
        /// <summary>
        /// 系统集文件夹
        /// </summary>
        public const string PhotosTemplateDic = "Photos";
        /// <summary>
        /// 解压文件存放路径
        /// </summary>
        public const string UnZipDic = "Files";
        /// <summary>
        /// 登录应用程序(esyun.asa)文件夹路径
        /// </summary>
        public const string AppDic = "Login";
        /// <summary>
        /// 版本信息临时文件
        /// </summary>
        private const string VersionFile = "Version.xml";

        /// <summary>
        /// 数据根目录
        /// </summary>
        public const string ParentDic = "Data/Login/";

        public const string CurrentTemplateFileName = "系统模板";
        public const string WaterMark_Current = "watercurrent.png";
        public const string WaterMark_Default = "waterdefault.png";
        public const string CustomLoginFile = "default.htm";
        #region XML_Version

        /// <summary>
        /// Element names of the manifest: a Version root holding File elements, each with Name, Ver
        /// and Type children.
        /// </summary>
        private const string Xml_Version_Level1 = "Version";
        private const string Xml_Version_Level2 = "File";
        private const string Xml_Version_Level3_1 = "Name";
        private const string Xml_Version_Level3_2 = "Ver";
        private const string Xml_Version_Level3_3 = "Type";

        #endregion

        /// <summary>
        /// Set by every constructor call and read by the instance methods, so the most recent
        /// construction decides the paths that all instances use.
        /// </summary>
        private static string _defaultTempDicPath;
        private static string _currentTempDicPath;
        private static string _customTempDic;
        private static string _photosTempDic;
        private static string _unZipDic;
        private static string _appDic;

        /// <summary>
        /// Built on first access and never rebuilt, so it keeps the paths that existed when it was
        /// first read, even if a later constructor computes different ones.
        /// </summary>
        private static IDictionary<string, string> _folderPath = null;

        private static IDictionary<string, string> _folderVirtualPath = null;

        /// <summary>
        /// 程序基础目录
        /// </summary>
        public static string BaseDirectory
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        /// <summary>
        /// 需要加入默认登陆页面的脚本
        /// </summary>
        public static string ScriptHtml
        {
            get
            {
               return   "<meta http-equiv='Content-Type' content='text/html; charset=utf-8' /><meta http-equiv='pragma' content='no-cache'><meta http-equiv='Cache-Control' content='no-cache,must-revalidate'><script type='text/javascript' src='Scripts/jquery-1.4.1.min.js'></script><script type='text/javascript' src='Scripts/Login.js'></script>";
            }
        }
        /// <summary>
        /// 应用程序路径
        /// </summary>
        private string AppPath
        {
            get
            {
                String path = null;
                try
                {
                    // Inside a web request, the request's physical application path is used;
                    // outside one, the application domain's base directory is used instead.
                    if (HttpContext.Current != null && HttpContext.Current.Request != null)
                    {
                        path = HttpContext.Current.Request.PhysicalApplicationPath;
                    }
                    else
                    {
                        if (AppDomain.CurrentDomain.BaseDirectory != null)
                        {
                            path = AppDomain.CurrentDomain.BaseDirectory;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure while reading the path is logged through the current application
                    // context and the base directory is used instead, so the property still
                    // returns a path.
                    LogInfo logInfo = new LogInfo();
                    logInfo.LogType = LogKind.Debug.ToString();
                    logInfo.LogDetail = "获取路径错误";
                    logInfo.ParentModule = "登陆";
                    logInfo.OperateUser = "1";
                    logInfo.ComputerName = String.Empty;
                    logInfo.OperatorTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    logInfo.Information = AppDomain.CurrentDomain.BaseDirectory + e.Message;
                    logInfo.filtertag = "0";
                    AppUtils.CurrentContext.LogOutsideTransaction(logInfo);
                    path = AppDomain.CurrentDomain.BaseDirectory;
                }
               return path;
            }
        }

        /// <summary>
        /// 根据文件名获取存放对应文件夹
        /// </summary>
        public IDictionary<string, string> FolderPath
        {
            get
            {
                // Keys are the folder-name constants and values are the physical paths; all six
                // folders are present, so UpdateVersionXml can address any of them.
                if (_folderPath == null)
                {
                    _folderPath = new Dictionary<string, string>();
                    _folderPath.Add(DefaultTemplateDic, _defaultTempDicPath);
                    _folderPath.Add(CustomUploadDic, _customTempDic);
                    _folderPath.Add(CurrentTemplateDic,_currentTempDicPath);
                    _folderPath.Add(PhotosTemplateDic, _photosTempDic);
                    _folderPath.Add(UnZipDic, _unZipDic);
                    _folderPath.Add(AppDic, _appDic);
                }
                return _folderPath;
            }
        }
        /// <summary>
        /// 虚拟路径
        /// </summary>
        public IDictionary<string, string> FolderVirtualPath
        {
            get
            {
                if (_folderVirtualPath == null)
                {
                    _folderVirtualPath = new Dictionary<string, string>();
                    _folderVirtualPath.Add(DefaultTemplateDic, ParentDic + DefaultTemplateDic);
                    _folderVirtualPath.Add(CustomUploadDic, ParentDic + CustomUploadDic);
                    _folderVirtualPath.Add(CurrentTemplateDic, ParentDic + CurrentTemplateDic);
                    _folderVirtualPath.Add(PhotosTemplateDic, ParentDic + PhotosTemplateDic);
                    _folderVirtualPath.Add(UnZipDic, ParentDic + UnZipDic);
                    // The login folder lies directly under the application root, so its virtual
                    // path is just "Login" rather than a path under Data/Login/.
                    _folderVirtualPath.Add(AppDic,AppDic);
                }
                return _folderVirtualPath;
            }
        }


        public LoginDirectory()
        {
            // AppPath is joined to the relative parts with no separator added, so it must end with
            // one. For a root of C:\site\ the default folder becomes C:\site\Data/Login/Default.
            string parentPath = AppPath + ParentDic;
            _defaultTempDicPath = parentPath + DefaultTemplateDic;
            _customTempDic = parentPath + CustomUploadDic;
            _currentTempDicPath =  parentPath + CurrentTemplateDic;
            _photosTempDic = parentPath + PhotosTemplateDic;
            _unZipDic = parentPath + UnZipDic;
            _appDic = AppPath + AppDic;
            // Runs after all paths are set because CreateDirectory reads them; constructing an
            // instance therefore touches the file system.
            CreateDirectory();
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        private void CreateDirectory()
        {
            // The shared parent is created first. Each folder is then created only when missing,
            // so constructing again leaves existing folders alone.
            if (!Directory.Exists(AppPath + ParentDic))
            {
                Directory.CreateDirectory(AppPath + ParentDic);
            }
            if (!Directory.Exists(_defaultTempDicPath))
            {
                Directory.CreateDirectory(_defaultTempDicPath);
            }
            if (!Directory.Exists(_currentTempDicPath))
            {
                Directory.CreateDirectory(_currentTempDicPath);
            }
            if (!Directory.Exists(_customTempDic))
            {
                Directory.CreateDirectory(_customTempDic);
            }
            if (!Directory.Exists(_photosTempDic))
            {
                Directory.CreateDirectory(_photosTempDic);
            }
            if (!Directory.Exists(_unZipDic))
            {
                Directory.CreateDirectory(_unZipDic);
            }
            if (!Directory.Exists(_appDic))
            {
                Directory.CreateDirectory(_appDic);
            }
        }

        /// <summary>
        /// 获取文件版本信息
        /// </summary>
        /// <returns> 内部字典 Name版本名,LoginTemplate 版本信息
        /// 外部字典 Default 默认文件夹 Current 当前模板文件夹 
        /// </returns>
        public IDictionary<string, IDictionary<string, LoginTemplate>> GetFileVersions()
        {
            // The result always holds four keys, Default, Current, UserDefined and Photos. Each
            // maps to an empty dictionary unless that folder's Version.xml exists and yields at
            // least one entry.
            IDictionary<string, IDictionary<string, LoginTemplate>> result = new Dictionary<string, IDictionary<string, LoginTemplate>>();
            result.Add(DefaultTemplateDic, new Dictionary<string, LoginTemplate>());
            IDictionary<string, LoginTemplate> version = null;
            if (File.Exists(_defaultTempDicPath + "/" + VersionFile))
            {
                version = ReadVersion(_defaultTempDicPath + "/" + VersionFile, DefaultTemplateDic);
                // A null or empty result from ReadVersion keeps the empty placeholder, so callers
                // never find a null inner dictionary.
                if (version != null && version.Count > 0)
                {
                    result[DefaultTemplateDic] = version;
                }
            }
            result.Add(CurrentTemplateDic, new Dictionary<string, LoginTemplate>());
            if (File.Exists(_currentTempDicPath + "/" + VersionFile))
            {
                version = ReadVersion(_currentTempDicPath + "/" + VersionFile, CurrentTemplateDic);
                if (version != null && version.Count > 0)
                {
                    result[CurrentTemplateDic] = version;
                }
            }
            result.Add(CustomUploadDic, new Dictionary<string, LoginTemplate>());
            if (File.Exists(_customTempDic + "/" + VersionFile))
            {
                version = ReadVersion(_customTempDic + "/" + VersionFile, CustomUploadDic);
                if (version != null && version.Count > 0)
                {
                    result[CustomUploadDic] = version;
                }
            }
            result.Add(PhotosTemplateDic,new Dictionary<string, LoginTemplate>());
            if (File.Exists(_photosTempDic + "/" + VersionFile))
            {
                version = ReadVersion(_photosTempDic + "/" + VersionFile, PhotosTemplateDic);
                if (version != null && version.Count > 0)
                {
                    result[PhotosTemplateDic] = version;
                }
            }
            return result;
        }

        /// <summary>
        /// 读取文件版本Xml文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="directory"></param>
        /// <returns></returns>
        private IDictionary<string, LoginTemplate> ReadVersion(string path,string directory)
        {
            Dictionary<string, LoginTemplate> result = new Dictionary<string, LoginTemplate>();
            var xml = new XmlDocument();
            // Clearing the resolver stops the document from fetching external DTDs or entities
            // while loading.
            xml.XmlResolver = null;
            xml.Load(path);
            if (xml.DocumentElement != null)
            {
                // Returns null when the root element is not Version or has no File children;
                // GetFileVersions then keeps its empty dictionary.
                var xml_Version_Level1 = xml.SelectSingleNode(Xml_Version_Level1);
                if (xml_Version_Level1 == null)
                    return null;
                XmlNodeList fileList = xml_Version_Level1.SelectNodes(Xml_Version_Level2);
                if (fileList == null || fileList.Count == 0)
                {
                    return null;
                }
                bool photos = directory == PhotosTemplateDic;
                foreach (XmlNode file in fileList)
                {
                     LoginTemplate template = new LoginTemplate();
                    var xml_Version_Level2 = file.SelectSingleNode(Xml_Version_Level3_1);
                    // A File entry without a Name child is skipped.
                    if (xml_Version_Level2 == null) continue;
                    String name = xml_Version_Level2.InnerText;
                    /// 登录系统存在系统集和模板的名称的关系。
                    /// 系统集后半截为
                    /// 系统集Name打印文件名 Photo_[Desktop|登录模板名] 例如[Photo_Desktop|202Z蓝色调3D]
                    /// 而对应登录模板名 202Z蓝色调3D.zip alsoExist  系统集Name.jpg(不存在于文件清单中)
                    /// 将忽略不打印在版本清单中
                   if (photos)
                   {
                       // For a name such as A_B, the zip checked is root + Data/Login/A/B.zip and
                       // the picture is root + Data/Login/Photos/A_B.jpg; the entry is skipped
                       // unless both exist. A name with no underscore makes strs[1] throw.
                       string[] strs = name.Split('_');
                       String zipPath = String.Format("{0}{1}{2}/{3}{4}",AppPath,ParentDic,strs[0],strs[1],".zip");
                       String jpgPath = String.Format("{0}{1}{2}/{3}{4}",AppPath,ParentDic,directory, name, ".jpg");
                       if (!File.Exists(zipPath) || !File.Exists(jpgPath))
                       {
                           continue;
                       }
                   }
                    var version_level3Ver = file.SelectSingleNode(Xml_Version_Level3_2);
                    // A missing Ver defaults to 1.0. Present text is parsed with the current
                    // culture's number format and throws if it is not a number.
                    double version = version_level3Ver == null ? 1.0 : Convert.ToDouble(version_level3Ver.InnerText);
                    var version_level3Type = file.SelectSingleNode(Xml_Version_Level3_3);
                    // A missing Type defaults to Zip.
                    TemplateFileType type = version_level3Type == null
                                                ? TemplateFileType.Zip
                                                : ConvertToFileType(version_level3Type.InnerText);

                    template.Name = name;
                    template.Version = version;
                    template.FileType = type;
                    template.Directory = directory;
                    // Add throws if two File entries share a Name, which ends the whole read with
                    // an exception.
                    result.Add(name, template);
                }
            }
            return result;
        }

        /// <summary>
        /// Matches the text case-insensitively against the enum names Zip, Image, Html and Jpg, so
        /// "JPG" gives Jpg. Empty or unrecognised text falls back to Zip, so "png" gives Zip.
        /// </summary>
        private TemplateFileType ConvertToFileType(String type)
        {
            if(String.IsNullOrEmpty(type))
            {
                return TemplateFileType.Zip;
            }
            if (type.ToLower() == TemplateFileType.Zip.ToString().ToLower())
            {
                return TemplateFileType.Zip;
            }
            if (type.ToLower() == TemplateFileType.Image.ToString().ToLower())
            {
                return TemplateFileType.Image;
            }
            if (type.ToLower() == TemplateFileType.Html.ToString().ToLower())
            {
                return TemplateFileType.Html;
            }
            if (type.ToLower() == TemplateFileType.Jpg.ToString().ToLower())
            {
                return TemplateFileType.Jpg;
            }
            return TemplateFileType.Zip;
        }

        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public byte[] GetFile(String path)
        {
            // Reads the whole file into memory; a missing file or a bad path surfaces to the
            // caller as an exception.
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SaveFile(String path, Byte[] data)
        {
            // Any write error is caught and reported only as false.
            try
            {
                File.WriteAllBytes(path, data);
                return true;
            }
            catch (Exception)
            {
                
            }
            return false;
        }

        /// <summary>
        /// 更新版本文件信息
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="versions"></param>
        /// <returns></returns>
        public bool UpdateVersionXml(string folder, LoginTemplate[] versions)
        {
            string path = null;
            // The folder argument is a key such as Default or Photos. An unknown key leaves path
            // null, and the method returns false without touching any file.
            FolderPath.TryGetValue(folder, out path);
            if (!String.IsNullOrEmpty(path))
            {
                string versionXmlPath = path + "/" + VersionFile;
                if (File.Exists(versionXmlPath))
                {
                    // The old manifest is deleted before the new one is built, and the new file
                    // holds only the entries passed in, so earlier entries not passed again are
                    // dropped.
                    File.Delete(versionXmlPath);
                }
                var saveDoc = new XmlDocument();
                // Creating the root through LoadXml lets the SelectSingleNode below find it.
                saveDoc.LoadXml(String.Format("<?xml version=\"1.0\" encoding=\"utf-8\" ?><{0}></{0}>", Xml_Version_Level1));
                if (saveDoc.DocumentElement != null)
                {
                    XmlNode xml_Version_Level1 = saveDoc.SelectSingleNode(Xml_Version_Level1);
                    if (xml_Version_Level1 == null)
                    {
                        xml_Version_Level1 = saveDoc.CreateElement(Xml_Version_Level1);
                    }
                  
                    foreach (var version in versions)
                    {
                        var xml_file_Level2 = saveDoc.CreateElement(Xml_Version_Level2);
                        xml_Version_Level1.AppendChild(xml_file_Level2);
                        var xml_version_Level3 = saveDoc.CreateElement(Xml_Version_Level3_1);
                        xml_version_Level3.InnerText = version.Name;
                        xml_file_Level2.AppendChild(xml_version_Level3);
                        var xml_versionNum_Level3 = saveDoc.CreateElement(Xml_Version_Level3_2);
                        // Ver is written with one decimal, so 2 becomes "2.0". Directory is not
                        // written; ReadVersion fills it from the folder it reads.
                        xml_versionNum_Level3.InnerText = version.Version.ToString("f1");
                        xml_file_Level2.AppendChild(xml_versionNum_Level3);
                        var xml_versionType_Level3 = saveDoc.CreateElement(Xml_Version_Level3_3);
                        // The type is written as its enum name, which ConvertToFileType reads back
                        // case-insensitively.
                        xml_versionType_Level3.InnerText = version.FileType.ToString();
                        xml_file_Level2.AppendChild(xml_versionType_Level3);
                    }
                    saveDoc.Save(versionXmlPath);
                    return true;
                }
            }
            // Returns false when no file was written.
            return false;
        }

    }

}
