/*
 * Keeps two caches of login templates, each a folder name mapped to template names and then to
 * LoginTemplate entries. One is read from the database through the DAO; the other is read from the
 * template directories on disk through LoginDirectory. Both load lazily, and setting a field back
 * to null forces a reload on next access. SynchTemplate reconciles the two by version number.
 * LoadLoginPage unzips the template in the "Current" folder into "Files", rewrites its default.htm
 * and publishes it to "Login" and the site root. UseTemplate can also switch the current template,
 * moving zip, preview photos and cache entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using ICSharpCode.SharpZipLib.Zip;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Depends on folder keys such as "Current", "Files", "Login" and "Photos" being present in
    /// LoginDirectory's folder maps. Indexing a missing key throws.
    /// </summary>
    public class LoginTemplateCache
    {
        /// <summary>
        /// Database view; null means not loaded yet. It is cleared after writes so that the next
        /// read queries again.
        /// </summary>
        private IDictionary<string, IDictionary<string, LoginTemplate>> _dbVersion;

        /// <summary>
        /// Created once per cache instance and used for every insert, update, delete and data
        /// fetch.
        /// </summary>
        private ILoginTemplateRunTimeController _dao;

        /// <summary>
        /// Disk view, built from the version files. Sync and cache updates mutate its inner
        /// dictionaries in place.
        /// </summary>
        private IDictionary<string, IDictionary<string, LoginTemplate>> _serverVersion;

        //key folder
        private IDictionary<string, string> _folderVirtualPath;

        /// <summary>
        /// Absolute folder paths by the same folder keys, copied once from a LoginDirectory.
        /// </summary>
        private IDictionary<string, string> _folderPath;

        public LoginTemplateCache()
        {
            _dao = LoginTemplateFactory.NewDaoInstance();
        }

        /// <summary>
        /// 获取数据库中的配置文件
        /// </summary>
        public IDictionary<string, IDictionary<string, LoginTemplate>> DbVersion
        {
            get
            {
                // If the DAO returns null, the field stays null and the query repeats on every
                // access.
                if (_dbVersion == null)
                {
                    _dbVersion = _dao.QueryTemplatesVersion();
                }

                return _dbVersion;
            }
        }

        /// <summary>
        /// 获取目录下的文件配置信息
        /// </summary>
        public IDictionary<string, IDictionary<string, LoginTemplate>> ServerVersion
        {
            get
            {
                if (_serverVersion == null)
                {
                    var directory = new LoginDirectory();
                    _serverVersion = directory.GetFileVersions();
                }

                return _serverVersion;
            }
        }

        /// <summary>
        /// Returns the first key in the server "Current" folder, or an empty string when that
        /// folder is missing or empty. It assumes that folder holds at most one template.
        /// </summary>
        public string GetCurrentTemplateName()
        {
            var currentTemp = "";
            IDictionary<string, LoginTemplate> temps = null;
            ServerVersion.TryGetValue("Current", out temps);
            if (temps != null)
            {
                foreach (var k in temps.Keys)
                {
                    currentTemp = k;
                    break;
                }
            }

            return currentTemp;
        }

        /// <summary>
        /// 初始化登录模板数据
        /// </summary>
        /// <returns></returns>
        private bool InitTemplates()
        {
            // Seeds the disk by extracting the bundled zip into Data/Login under the base
            // directory. Returns false when the zip is absent or extraction throws.
            FastZip fastZip;
            const string defaultFile = @"Modules/Configs/CustomMadeLogin/LoginTemplates.zip";
            var target = LoginDirectory.BaseDirectory + @"Data/Login/";
            var sourceFile = LoginDirectory.BaseDirectory + defaultFile;
            if (File.Exists(sourceFile))
            {
                try
                {
                    fastZip = new FastZip();
                    if (!Directory.Exists(target))
                    {
                        Directory.CreateDirectory(target);
                    }

                    fastZip.ExtractZip(sourceFile, target, null);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// 服务器为空
        /// </summary>
        /// <returns></returns>
        private bool IsServerEmpty()
        {
            // True when every folder is empty, including when there are no folders at all.
            var versions = ServerVersion;
            foreach (var k in versions.Keys)
            {
                var temp = versions[k];
                if (temp.Count > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Seeding from the bundled zip happens only when both sides are empty. After seeding, both
        /// caches are dropped and reloaded so that the new files are seen. If the database is empty
        /// but the disk is not, seeding is skipped and the disk copy is inserted below.
        /// </summary>
        private void SynchronousDataBase()
        {
            var dbs = DbVersion;
            var servers = ServerVersion;
            var directory = new LoginDirectory();

            if (dbs == null || dbs.Count == 0)
            {
                if (servers == null || IsServerEmpty())
                {
                    if (InitTemplates())
                    {
                        _dbVersion = null;
                        _serverVersion = null;
                        dbs = DbVersion;
                        servers = ServerVersion;
                    }
                    else
                    {
                        // do nothing
                        return;
                    }
                }
            }

            // One side empty: everything on the other side is copied across whole, with no version
            // comparison.
            if (dbs == null || dbs.Count == 0)
            {
                foreach (var key in servers.Keys)
                {
                    var serverTemps = servers[key];
                    foreach (var name in serverTemps.Keys)
                    {
                        var temp = serverTemps[name];
                        WriteDataToDb(key, directory.FolderPath[key], temp, true);
                    }
                }

                return;
            }

            if (servers == null || servers.Count == 0)
            {
                foreach (var key in dbs.Keys)
                {
                    var dbTemps = dbs[key];
                    foreach (var name in dbTemps.Keys)
                    {
                        var temp = dbTemps[name];
                        WriteDataToFile(directory.FolderPath[key], temp);
                    }
                }

                return;
            }

            // The side with more folders is walked first, followed by folders found only on the
            // other side.
            var centerDirectory = dbs;
            // The union below covers every folder from both sides. centerDirectory only decides
            // which keys come first. Example: database {Current, Photos} and disk {Current,
            // Photos, Default} gives the order Current, Photos, Default.
            if (dbs.Keys.Count < servers.Keys.Count)
            {
                centerDirectory = servers;
            }

            foreach (var key in centerDirectory.Keys.Union(dbs.Keys).Union(servers.Keys).ToList())
            {
                IDictionary<string, LoginTemplate> dbTemps = null;
                dbs.TryGetValue(key, out dbTemps);
                if (dbTemps == null)
                {
                    dbTemps = new Dictionary<string, LoginTemplate>();
                }

                // A folder that the server copy lacks starts empty and is added to it.
                IDictionary<string, LoginTemplate> serverTemps = null;
                servers.TryGetValue(key, out serverTemps);
                if (serverTemps == null)
                {
                    serverTemps = new Dictionary<string, LoginTemplate>();
                    // Stored back into the cached disk view, so the version files written by
                    // SynchTemplate include this folder.
                    servers[key] = serverTemps;
                }

                // The database side of this folder is walked first: templates missing on the server
                // are copied across and added to its in-memory dictionary, and templates on both
                // sides are compared by version. The server side then adds what the database lacks.
                if (dbTemps.Count > 0)
                {
                    foreach (var name in dbTemps.Keys)
                    {
                        var dbTemp = dbTemps[name];
                        LoginTemplate serverTemp = null;
                        serverTemps.TryGetValue(name, out serverTemp);
                        if (serverTemp == null)
                        {
                            WriteDataToFile(directory.FolderPath[key], dbTemp);
                            // Recording the copy here means the server-side loop below finds it in
                            // both maps and does not insert it back into the database.
                            serverTemps[name] = dbTemp;
                        }
                        else
                        {
                            WriteData(key, serverTemp, dbTemp);
                        }
                    }
                }

                if (serverTemps.Count > 0)
                {
                    foreach (var name in serverTemps.Keys)
                    {
                        var serverTemp = serverTemps[name];
                        LoginTemplate dbTemp = null;
                        dbTemps.TryGetValue(name, out dbTemp);
                        if (dbTemp == null)
                        {
                            WriteDataToDb(key, directory.FolderPath[key], serverTemp, true);
                            // If the folder existed in the database cache, this mutates that
                            // cached dictionary; otherwise it only fills the local empty one.
                            dbTemps[name] = serverTemp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the two version numbers: equal means nothing to do, a lower disk version pulls
        /// the database bytes to disk, and a higher one updates the database row from the file.
        /// Example: disk 1.2 and database 1.1 leads to an update.
        /// </summary>
        private void WriteData(string folder, LoginTemplate serverTemp, LoginTemplate dbTemp)
        {
            //相同 不需要任何操作
            if (serverTemp.Version - dbTemp.Version == 0)
            {
                return;
            }

            //DB高于文件
            if (serverTemp.Version - dbTemp.Version < 0)
            {
                // Writing a "Current" template also unzips it into "Files" (see WriteDataToFile).
                WriteDataToFile(FolderPath[folder], dbTemp);
            }
            else
            {
                WriteDataToDb(folder, FolderPath[folder], serverTemp, false);
            }
        }

        /// <summary>
        /// After reconciling, every folder's version file is rewritten from the disk cache. The
        /// database cache is then dropped because inserts and updates changed the rows behind it.
        /// </summary>
        public void SynchTemplate()
        {
            SynchronousDataBase();
            var directory = new LoginDirectory();
            //save to xml with new version - configuration file is the same
            foreach (var key in ServerVersion.Keys)
            {
                directory.UpdateVersionXml(key, ServerVersion[key].Values.ToArray());
            }

            _dbVersion = null;
        }

        public void LoadLoginPage()
        {
            var dbs = DbVersion;
            var servers = ServerVersion;
            var directory = new LoginDirectory();

            // Same seeding rule as SynchronousDataBase: both sides empty triggers extraction of
            // the bundled zip, and a failed extraction aborts.
            if (dbs == null || dbs.Count == 0)
            {
                if (servers == null || IsServerEmpty())
                {
                    if (InitTemplates())
                    {
                        _dbVersion = null;
                        _serverVersion = null;
                        dbs = DbVersion;
                        servers = ServerVersion;
                    }
                    else
                    {
                        // do nothing
                        return;
                    }
                }
            }

            //CurrentTemplateName
            var currentTemp = GetCurrentTemplateName();
            // When the current zip is missing on disk, the first database "Current" entry is
            // restored. WriteDataToFile also unzips it, and its name replaces the one from the
            // disk cache.
            var currentPath = FolderPath["Current"] + "/" + currentTemp + ".zip";
            LoginTemplate dbTemp = null;
            if (!File.Exists(currentPath))
            {
                IDictionary<string, LoginTemplate> dbTemps = null;
                DbVersion.TryGetValue("Current", out dbTemps);
                if (dbTemps == null || dbTemps.Count == 0)
                {
                    return;
                }

                foreach (var k in dbTemps.Keys)
                {
                    dbTemp = dbTemps[k];
                    break;
                }

                if (dbTemp == null)
                {
                    return;
                }

                WriteDataToFile(FolderPath["Current"], dbTemp);
                currentTemp = dbTemp.Name;
            }

            // Key format "Folder_Name", split again by LoadZip and UseTemplate.
            var templateKey = string.Format("{0}_{1}", "Current", currentTemp);
            LoadZip(templateKey);

            //File
            var loadFile = string.Format("{0}/{1}", FolderPath["Files"], "default.htm");
            // Only when the unzipped template contains default.htm is the page rewritten and
            // published.
            if (File.Exists(loadFile))
            {
                var temp = File.ReadAllText(loadFile);
                temp = FormatHtmlCode(temp);

                // LoginDirectory.ScriptHtml is prepended to the flattened markup before it is
                // written back.
                var replacedata = new UTF8Encoding().GetBytes(LoginDirectory.ScriptHtml + temp);
                // isCurrent true publishes the HTML and files only; the zip, photo and cache swap
                // in UseTemplate is skipped.
                UseTemplate(replacedata, templateKey, true);
            }
        }

        /// <summary>
        /// Only the first two '_'-separated parts are used. "Current_Blue" unzips Blue.zip from the
        /// Current folder, and a key without '_' throws IndexOutOfRangeException.
        /// </summary>
        public bool LoadZip(string currentTemplate)
        {
            if (string.IsNullOrEmpty(currentTemplate))
            {
                return false;
            }

            var names = currentTemplate.Split('_');
            return UnZip(names[0], names[1]);
        }

        /// <summary>
        /// The whole "Files" folder is deleted before the zip is even checked, so a missing zip
        /// leaves "Files" empty and returns false.
        /// </summary>
        private bool UnZip(string folder, string name)
        {
            var zip = string.Format("{0}/{1}.zip", FolderPath[folder], name);
            var target = FolderPath["Files"] + "/";

            if (Directory.Exists(target))
            {
                FileHelper.DeleteFolder(target);
            }

            try
            {
                var fastZip = new FastZip();
                if (!Directory.Exists(target))
                {
                    Directory.CreateDirectory(target);
                }

                if (File.Exists(zip))
                {
                    fastZip.ExtractZip(zip, target, null);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Flattens the markup to one line and turns tabs into four spaces.
        /// </summary>
        private string FormatHtmlCode(string html)
        {
            var result = Regex.Replace(html, "\r\n", "");
            result = Regex.Replace(result, "\r", "");
            result = Regex.Replace(result, "\n", "");
            result = Regex.Replace(result, "\t", "    ");
            result = Regex.Replace(result, "  ", "  ");
            // Double quotes become single quotes first, because the src=' rewrite on the next line
            // only matches single quotes.
            result = Regex.Replace(result, "\"", "\'");
            // Relative asset references get a "Login/" prefix; the third step undoes it for
            // CheckCode. Example: src="a.png" becomes src='Login/a.png', while
            // src="CheckCode.aspx" ends as src='CheckCode.aspx'. "url(" uses string.Replace
            // because "(" is special in a regex.
            result = Regex.Replace(result, "src='", "src='Login/").Replace("url(", "url(Login/").Replace("Login/CheckCode", "CheckCode");
            return result;
        }

        /// <summary>
        /// 用于登陆页的更改
        /// </summary>
        /// <param name="replacedata"></param>
        /// <param name="currentTemplate"></param>
        /// <param name="isCurrent"></param>
        public bool UseTemplate(byte[] replacedata, string currentTemplate, bool isCurrent)
        {
            // currentTemplate is "Folder_Name"; names[0] is the source folder and names[1] is the
            // template name.
            var names = currentTemplate.Split('_');

            //Html
            var htmlFileVirtualPath = FolderVirtualPath["Files"];
            FileHelper.WriteFile(htmlFileVirtualPath + "/default.htm", replacedata, true);

            //file
            var targetPath = FolderPath["Login"];
            // "Login" is emptied, removed and recreated, then filled with a copy of "Files". The
            // copy's result is the only outcome returned.
            FileHelper.DeleteFolder(targetPath);
            Directory.CreateDirectory(targetPath);
            var sourcePath = FolderPath["Files"];
            var isWriteSuccess = FileHelper.CopyDirectory(sourcePath, targetPath);

            try
            {
                var sourceName = targetPath + "/default.htm";
                var targetName = LoginDirectory.BaseDirectory + "default.htm";
                // Publishes the rewritten page to the application root.
                FileHelper.CopyFile(sourceName, targetName);

                //to zip
                var currZip = FolderPath[names[0]] + "/" + names[1] + ".zip";
                // Only for a template taken from another folder: its zip is copied into "Current",
                // and the cache entry for the old current template is renamed to the new one.
                if (!string.IsNullOrEmpty(currZip) && !isCurrent)
                {
                    FileHelper.CopyFile(currZip, FolderPath["Current"] + "/" + names[1] + ".zip");
                    // Read before the caches are updated, so it still names the template being
                    // replaced.
                    var currTemp = GetCurrentTemplateName();
                    UpdateCache(CacheType.Server, names[0], "Current", names[1], currTemp, TemplateFileType.Zip, true);
                    UpdateCache(CacheType.Db, names[0], "Current", names[1], currTemp, TemplateFileType.Zip, true);

                    //photo
                    var photo = FolderPath["Photos"];
                    var curPhoto = photo + "/" + currentTemplate + ".jpg";
                    var afterPhoto = photo + "/Current_" + names[1] + ".jpg";
                    var waterPhoto = photo + "/Current_" + names[1] + "_M.jpg";
                    var waterImg = LoginDirectory.BaseDirectory + "/App_Themes/BaseTheme/image/watercurrent.png";

                    // The preview photo "Folder_Name.jpg" is copied to "Current_Name.jpg", and a
                    // watermarked "_M" copy is made from that.
                    FileHelper.CopyFile(curPhoto, afterPhoto);
                    FileHelper.AddWaterMark(afterPhoto, waterPhoto, waterImg, FileHelper.WM_IMAGE, FileHelper.TOP_RIGHT);

                    // Photo cache entries are renamed from the old current template's names to the
                    // ones derived from currentTemplate by UpdateCache.
                    UpdateCache(CacheType.Server, "Photos", "Photos", currentTemplate, "Current_" + currTemp, TemplateFileType.Jpg, false);
                    UpdateCache(CacheType.Db, "Photos", "Photos", currentTemplate, "Current_" + currTemp, TemplateFileType.Jpg, false);

                    UpdateCache(CacheType.Server, "Photos", "Photos", currentTemplate + "_M", "Current_" + currTemp + "_M", TemplateFileType.Jpg, false);
                    UpdateCache(CacheType.Db, "Photos", "Photos", currentTemplate + "_M", "Current_" + currTemp + "_M", TemplateFileType.Jpg, false);

                    //删除目录数据
                    var sourcePhoto = photo + "/Current_" + currTemp + ".jpg";
                    var waterSourcePhoto = photo + "/Current_" + currTemp + "_M.jpg";
                    // Removes the old current template's photo files from disk after their cache
                    // entries have been renamed.
                    if (File.Exists(sourcePhoto))
                    {
                        File.Delete(sourcePhoto);
                    }

                    if (File.Exists(waterSourcePhoto))
                    {
                        File.Delete(waterSourcePhoto);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Errors in the zip and photo steps are swallowed and do not affect this result.
            return isWriteSuccess;
        }

        /// <summary>
        /// Moves the entry called tarFileName in targetFolder to a new name and bumps its version
        /// by 0.1. Both lookups read ServerVersion whatever the type; only UpdateToCach uses the
        /// type.
        /// </summary>
        private void UpdateCache(CacheType type, string sourceFolder, string targetFolder, string souFileName, string tarFileName, TemplateFileType fileType, bool useOldData)
        {
            LoginTemplate souTemp = null, tarTemp = null;
            ServerVersion[targetFolder].TryGetValue(tarFileName, out tarTemp);
            ServerVersion[sourceFolder].TryGetValue(souFileName, out souTemp);

            var searchName = souFileName;
            // For photos, the new name replaces the leading folder part with "Current".
            // "Default_Blue" becomes "Current_Blue", "Default_Blue_M" becomes "Current_Blue_M",
            // and a name without '_' becomes "Current_" plus that name.
            if (targetFolder == "Photos")
            {
                var names = souFileName.Split('_');
                var name = "";
                if (names.Length <= 1)
                {
                    name = souFileName;
                }
                else
                {
                    if (names.Length > 2)
                    {
                        name = names[1] + "_" + names[2];
                    }
                    else
                    {
                        name = names[1];
                    }
                }

                searchName = string.Format("{0}_{1}", "Current", name);
            }

            var tarPath = string.Format("{0}/{1}.{2}", FolderPath[targetFolder], searchName, fileType);
            // With no existing entry to move, a new one starts at version 1.0 and takes any bytes
            // already at the target path.
            if (tarTemp == null)
            {
                tarTemp = new LoginTemplate();
                tarTemp.Name = searchName;
                tarTemp.FileType = fileType;
                tarTemp.IsCurrent = true;
                tarTemp.Version = 1.0;
                tarTemp.Directory = targetFolder;
                if (File.Exists(tarPath))
                {
                    tarTemp.Data = File.ReadAllBytes(tarPath);
                }
            }

            // useOldData copies the source entry's bytes into the target; without it the target
            // keeps its own or file data.
            if (souTemp != null && souTemp.Data != null)
            {
                if (useOldData)
                {
                    tarTemp.Data = souTemp.Data;
                }
            }

            // Deletes the file under the old name; for the zip case this removes the replaced
            // template's zip from "Current".
            var removePath = string.Format("{0}/{1}.{2}", FolderPath[targetFolder], tarFileName, tarTemp.FileType);
            if (File.Exists(removePath))
            {
                File.Delete(removePath);
            }

            tarTemp.Name = searchName;
            // Example: an old current entry at 1.3 is saved as 1.4; a newly created one goes from
            // 1.0 to 1.1.
            tarTemp.Version += 0.1;
            tarTemp.Directory = targetFolder;
            //write to cache
            UpdateToCach(type, tarTemp, tarFileName);
        }

        /// <summary>
        /// Reads "path/Name.ext" with the file type in lower case; if that file is missing, nothing
        /// is written. The passed template, often the cached object itself, is updated in place.
        /// </summary>
        public void WriteDataToDb(string folder, string path, LoginTemplate template, bool isAdd)
        {
            var fileName = string.Format("{0}/{1}.{2}", path, template.Name, template.FileType.ToString().ToLower());
            if (!File.Exists(fileName))
            {
                return;
            }

            // The flags follow only from the folder name: "Current" and "Default" set them, and
            // every other folder clears both.
            template.IsCurrent = folder == "Current";
            template.IsDefault = folder == "Default";
            template.Data = File.ReadAllBytes(fileName);
            template.Directory = folder;

            //write to db
            if (isAdd)
            {
                _dao.Insert(template);
            }
            else
            {
                _dao.Update(template);
            }
        }

        private void WriteDataToFile(string curPath, LoginTemplate template)
        {
            var fileName = string.Format("{0}/{1}.{2}", curPath, template.Name, template.FileType.ToString().ToLower());
            var folder = template.Directory;
            // Bytes are fetched by Id rather than taken from the entry. A null result leaves the
            // disk untouched.
            var dbData = _dao.GetTemplateData(template.Id);
            if (dbData != null)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                File.WriteAllBytes(fileName, dbData);
                // A "Current" template is also unzipped, which replaces the contents of "Files".
                if (folder == "Current")
                {
                    //write data to file
                    UnZip(folder, template.Name);
                }
            }
        }

        /// <summary>
        /// Adds the entry to its folder in the disk cache, or copies only its version onto the
        /// existing entry. The folder's version file is then rewritten. The folder must already
        /// exist in ServerVersion, otherwise the lookup throws.
        /// </summary>
        public bool UpdateVersionXml(LoginTemplate template)
        {
            if (template == null)
            {
                throw new ArgumentNullException();
            }

            var folder = template.Directory;
            var temName = template.Name;
            var directory = new LoginDirectory();
            LoginTemplate temp = null;
            ServerVersion[folder].TryGetValue(temName, out temp);
            if (temp == null)
            {
                ServerVersion[folder].Add(temName, template);
            }
            else
            {
                temp.Version = template.Version;
                ServerVersion[folder][temName] = temp;
            }

            //save to xml with new version - configuration file is the same
            return directory.UpdateVersionXml(folder, ServerVersion[folder].Values.ToArray());
        }

        /// <summary>
        /// Copied once from a LoginDirectory and reused for the life of this instance.
        /// </summary>
        public IDictionary<string, string> FolderVirtualPath
        {
            get
            {
                if (_folderVirtualPath == null)
                {
                    var directory = new LoginDirectory();
                    _folderVirtualPath = directory.FolderVirtualPath;
                }

                return _folderVirtualPath;
            }
        }

        public IDictionary<string, string> FolderPath
        {
            get
            {
                if (_folderPath == null)
                {
                    var directory = new LoginDirectory();
                    _folderPath = directory.FolderPath;
                }

                return _folderPath;
            }
        }

        /// <summary>
        /// The out parameter is always "Photos"; the returned list is a new list of the cached
        /// entries, not a live view.
        /// </summary>
        public IList<LoginTemplate> GetPhotos(out string photoDic)
        {
            photoDic = "Photos";
            return ServerVersion[photoDic].Values.ToList();
        }

        /// <summary>
        /// An entry with the same name is kept, not replaced. Nothing is persisted, and the folder
        /// must already exist in the chosen cache.
        /// </summary>
        public void InsertToCach(CacheType type, LoginTemplate item)
        {
            IDictionary<string, IDictionary<string, LoginTemplate>> cache = null;
            cache = type == CacheType.Db ? DbVersion : ServerVersion;
            var folder = item.Directory;
            if (!cache[folder].ContainsKey(item.Name))
            {
                cache[folder].Add(item.Name, item);
            }
        }

        /// <summary>
        /// Writes to the backing fields directly, so the chosen cache must already be loaded.
        /// </summary>
        private void ReplaceCache(CacheType type, string folder, IDictionary<string, IDictionary<string, LoginTemplate>> cache)
        {
            if (type == CacheType.Db)
            {
                _dbVersion[folder] = cache[folder];
            }
            else
            {
                _serverVersion[folder] = cache[folder];
            }
        }

        /// <summary>
        /// A renamed entry is moved under its new key. In the database this means a delete followed
        /// by an insert, so the row gets a new Id from the DAO. With no old entry the item is
        /// persisted, and added to the in-memory cache only for the Server type.
        /// </summary>
        public void UpdateToCach(CacheType type, LoginTemplate item, string oldName)
        {
            // A missing folder is created first, so the lookups below cannot throw. Removing
            // before setting means an item whose name equals oldName simply replaces the entry.
            IDictionary<string, IDictionary<string, LoginTemplate>> cache = null;
            var folder = item.Directory;
            cache = type == CacheType.Db ? DbVersion : ServerVersion;
            LoginTemplate oldTemp = null;
            IDictionary<string, LoginTemplate> subCache = null;
            cache.TryGetValue(folder, out subCache);
            if (subCache == null)
            {
                cache.Add(folder, new Dictionary<string, LoginTemplate>());
            }

            cache[folder].TryGetValue(oldName, out oldTemp);
            if (oldTemp != null)
            {
                var tempId = oldTemp.Id;
                cache[folder].Remove(oldName);
                cache[folder][item.Name] = item;
                if (type == CacheType.Db)
                {
                    _dao.Delete(tempId);
                    _dao.Insert(item);
                }
                else
                {
                    var directory = new LoginDirectory();
                    directory.UpdateVersionXml(folder, ServerVersion[folder].Values.ToArray());
                }
            }
            else
            {
                if (type == CacheType.Db)
                {
                    _dao.Insert(item);
                }
                else
                {
                    cache[folder][item.Name] = item;
                    var directory = new LoginDirectory();
                    directory.UpdateVersionXml(folder, ServerVersion[folder].Values.ToArray());
                }
            }
        }

        /// <summary>
        /// A missing folder or name is a silent no-op. The database branch deletes the row by Id,
        /// and the server branch only rewrites the version file; no template file is deleted here.
        /// </summary>
        public void RemoveFromCach(CacheType type, string folder, string name)
        {
            IDictionary<string, IDictionary<string, LoginTemplate>> cache = null;
            cache = type == CacheType.Db ? DbVersion : ServerVersion;
            IDictionary<string, LoginTemplate> subCache = null;
            cache.TryGetValue(folder, out subCache);
            if (subCache == null)
            {
                return;
            }

            LoginTemplate temp = null;
            subCache.TryGetValue(name, out temp);
            if (temp == null)
            {
                return;
            }

            var tempId = temp.Id;
            cache[folder].Remove(name);
            if (type == CacheType.Db)
            {
                _dao.Delete(tempId);
            }
            else
            {
                var directory = new LoginDirectory();
                directory.UpdateVersionXml(folder, ServerVersion[folder].Values.ToArray());
            }
        }
    }
}
