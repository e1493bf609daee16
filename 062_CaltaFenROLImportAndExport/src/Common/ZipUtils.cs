/*
 * Unpacks a zip archive into a folder and packs a folder tree into a zip archive with SharpZipLib
 * streams. Unzipping reports failure through a false result and a message instead of throwing, and
 * passes each entry name through GetEntryPath, which refuses names that would land outside the
 * target folder. Compressing walks the source tree recursively. A static field holds the source
 * root so that each file path can be turned into a relative entry name.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    public class ZipUtils
    {
        private static String _compSource=""; 
        /// <summary>
        /// 解压文件到指定目录
        /// </summary>
        /// <param name="srcFile">压缩文件</param>
        /// <param name="destPath">指定目录</param>
        /// <param name="errorMsg">错误信息描述</param>
        /// <returns>返回是否正常解压</returns>
        public static bool UnZipFromFile(string srcFile, string destPath, out string errorMsg)
        { 
            // A null srcFile passes the empty-string test but fails File.Exists, so it gets the
            // missing-file message.
            errorMsg = "";
            //读取压缩文件(zip文件),准备解压缩
            if (srcFile == string.Empty)
            {
                errorMsg = "压缩文件不能为空！";
                return false;
            }
            if (!File.Exists(srcFile))
            {
                errorMsg = "压缩文件不存在！";
                return false;
            }
            if (string.IsNullOrEmpty(destPath))
            {
                // Without a target folder the archive's own name minus its extension is used; for
                // example, C:\in\data.zip unpacks into C:\in\data\.
                destPath = srcFile.Replace(Path.GetFileName(srcFile), Path.GetFileNameWithoutExtension(srcFile));
            }
            // The trailing backslash makes the prefix test in GetEntryPath reject a sibling such
            // as C:\in\data2 when the target is C:\in\data.
            if (!destPath.EndsWith("\\"))
            {
                destPath = destPath + "\\";
            }
            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }
            try
            {
                using (ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(srcFile)))
                {
                    ZipEntry theEntry;
                    while ((theEntry = zipInputStream.GetNextEntry()) != null)
                    {
                        string directoryName = Path.GetDirectoryName(theEntry.Name);
                        string fileName = Path.GetFileName(theEntry.Name);
                        if (directoryName.Length > 0)
                        {
                            // Directory parts are created first so File.Create below finds its
                            // folder; a folder entry, whose file name is empty, creates only the
                            // folder.
                            Directory.CreateDirectory(GetEntryPath(destPath, directoryName));
                        }
                        if (!directoryName.EndsWith("\\"))
                        {
                            directoryName = directoryName + "\\";
                        }
                        if (fileName != String.Empty)
                        {
                            //解压文件到指定的目录   
                            using (FileStream streamWriter = File.Create(GetEntryPath(destPath, theEntry.Name)))
                            {
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = zipInputStream.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                streamWriter.Close();
                            }
                        }
                    }
                    zipInputStream.Close();
                }
            }
            catch (Exception ex)
            {
                // Any stream, IO or path error, including the IOException from GetEntryPath, stops
                // extraction, and files already written stay on disk.
                errorMsg = ex.Message;
                return false;
            }
            return true;
        }

        private static string GetEntryPath(string destPath, string entryName)
        {
            string basePath = Path.GetFullPath(destPath);
            // Leading slashes are trimmed so rooted entry names stay under the base, and
            // GetFullPath resolves .. segments before the check.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, entryName.TrimStart('\\', '/')));
            // Example: base C:\out\ and entry ..\x.txt resolve to C:\x.txt, which fails the prefix
            // test and throws; the comparison ignores case.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("压缩文件中的路径超出解压目录：" + entryName);
            }
            return fullPath;
        }


        public static void Compress(string source, string targetFile)
        {
            _compSource = source;
            Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
            using (ZipOutputStream s = new ZipOutputStream(File.Create(targetFile)))
            {
                // Level 7 sits on SharpZipLib's 0 to 9 compression scale.
                s.SetLevel(7);
                DoCompress(source, s);

                s.Finish();
                s.Close();
            }
        }
         
        private static void DoCompress(string source, ZipOutputStream s)
        {
            string[] entries = Directory.GetFileSystemEntries(source);
            foreach (string entry in entries)
            {
                if (Directory.Exists(entry))
                {
                    DoCompress(entry, s);
                    continue;
                }
                using (FileStream fs = File.OpenRead(entry))
                {
                    byte[] buffer = new byte[4096];
                    // Entry names keep the leading separator; for example, source C:\src and file
                    // C:\src\a\b.txt give \a\b.txt. Empty folders produce no entry.
                    ZipEntry target = new ZipEntry(entry.Substring(_compSource.Length));
                    // Each entry is stamped with the time of compression, not the file's own time.
                    target.DateTime = DateTime.Now;
                    s.PutNextEntry(target);
                    int count;
                    do
                    {
                        count = fs.Read(buffer, 0, buffer.Length);
                        s.Write(buffer, 0, count);
                    } while (count > 0);
                }
            }
        }
    }
}
