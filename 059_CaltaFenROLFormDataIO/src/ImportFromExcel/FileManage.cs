/*
 * Manages one working folder per Excel import under RootPath. The parameterless constructor
 * creates a folder with a fresh 32-hex-digit name; later steps reopen it by that name. Files go in
 * through AddFile or Unzip, are listed by GetFiles and are removed by DeleteAll.
 */
using System;
using System.IO;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;

namespace CaltaFen.ROL.FormDataIO.ImportFromExcel
{
    /// <summary>
    /// 导入 Excel 时上传文件所在的文件夹：无参构造时新建一个文件夹（名字交回给页面，
    /// 后面的步骤按名字再打开它），按名字构造时打开已有的文件夹。
    /// 文件夹都在应用程序的 Data/ImportFromExcel 下（不在网站中时在临时目录下）。
    /// </summary>
    public class FileManage
    {
        /// <summary>新建一个文件夹，名字为新的 GUID。</summary>
        public FileManage()
            : this(Guid.NewGuid().ToString("N"))
        {
        }

        /// <summary>打开（没有时新建）指定名字的文件夹。</summary>
        /// <param name="folder">文件夹名</param>
        public FileManage(string folder)
        {
            Folder = folder;
            // CreateDirectory does nothing when the folder already exists, so reopening a folder
            // by name keeps its files.
            Directory.CreateDirectory(FullFolderPath);
        }

        /// <summary>各文件夹所在的目录。</summary>
        public static string RootPath
        {
            get
            {
                // Empty or null outside a hosted web application, in which case the temp path is
                // used instead.
                string root = HttpRuntime.AppDomainAppPath;
                if (string.IsNullOrEmpty(root))
                    root = Path.GetTempPath();
                return Path.Combine(Path.Combine(root, "Data"), "ImportFromExcel");
            }
        }

        /// <summary>文件夹名。</summary>
        public string Folder { get; private set; }

        /// <summary>文件夹的完整路径。</summary>
        public string FullFolderPath
        {
            get { return Path.Combine(RootPath, Folder); }
        }

        /// <summary>把流的内容存为文件夹中的文件（同名文件被覆盖）。</summary>
        /// <param name="fileName">文件名（路径部分不用）</param>
        /// <param name="stream">文件内容</param>
        public void AddFile(string fileName, Stream stream)
        {
            // Path.GetFileName drops any directory part of fileName, so the file always lands in
            // this folder. FileMode.Create replaces a file of the same name.
            using (FileStream fs = new FileStream(Path.Combine(FullFolderPath, Path.GetFileName(fileName)), FileMode.Create, FileAccess.Write))
            {
                // Copies from the stream's current position to its end.
                stream.CopyTo(fs);
            }
        }

        /// <summary>把 zip 包中的文件解压到文件夹中（包中的目录不保留）。</summary>
        /// <param name="zipStream">zip 包的内容</param>
        public void Unzip(Stream zipStream)
        {
            ZipInputStream zip = new ZipInputStream(zipStream);
            // The zip reader is not closed here and does not own zipStream, so the caller keeps
            // ownership and closes it.
            zip.IsStreamOwner = false;
            ZipEntry entry;
            while ((entry = zip.GetNextEntry()) != null)
            {
                if (!entry.IsFile)
                    continue;
                // Backslashes become slashes and only the text after the last slash is kept, so
                // "a\b/c.xls" becomes "c.xls". Files with the same name in different folders
                // overwrite one another. Passing zip gives AddFile the current entry's data.
                AddFile(entry.Name.Replace('\\', '/').Substring(entry.Name.Replace('\\', '/').LastIndexOf('/') + 1), zip);
            }
        }

        /// <summary>文件夹中的文件名（不带路径）。</summary>
        public string[] GetFiles()
        {
            string[] files = Directory.GetFiles(FullFolderPath);
            for (int i = 0; i < files.Length; i++)
                files[i] = Path.GetFileName(files[i]);
            return files;
        }

        /// <summary>删除文件夹中的全部文件。</summary>
        public void DeleteAll()
        {
            // Removes files only. Subfolders and the folder itself remain.
            foreach (string file in Directory.GetFiles(FullFolderPath))
                File.Delete(file);
        }
    }
}
