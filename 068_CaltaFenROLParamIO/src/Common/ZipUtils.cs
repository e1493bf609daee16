/*
 * Extracts a zip file into a folder and packs a folder tree into a zip, both through SharpZipLib
 * streams. UnZipFromFile reports failure through its bool result and errorMsg instead of throwing,
 * and stops at any entry whose resolved path falls outside the destination. Compress stores the
 * source root in the static _compSource so the recursive DoCompress can make entry names relative
 * to it, which means Compress calls must not run at the same time.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace CaltaFen.ROL.ParamIO.Common
{
    public class ZipUtils
    {
        /// <summary>
        /// 解压缩
        /// </summary>
        public static bool UnZipFromFile(string srcFile, string destPath, out string errorMsg)
        {
            errorMsg = "";
            // A null srcFile is not caught here, but File.Exists returns false for it, so it gets
            // the not-found message.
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

            //读取压缩文件(zip文件)，准备解压缩
            if (string.IsNullOrEmpty(destPath))
            {
                // Default target is the zip's own name without extension: "C:\\in\\pkg.zip"
                // extracts into "C:\\in\\pkg".
                destPath = srcFile.Replace(Path.GetFileName(srcFile), Path.GetFileNameWithoutExtension(srcFile));
            }

            // Later paths are built by string concatenation (destPath + name), so the trailing
            // backslash must be present.
            if (!destPath.EndsWith("\\"))
            {
                destPath += "\\";
            }

            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }

            // Because destPath ends in a backslash, so does this full path, which stops a sibling
            // such as "...\\ParamImport2" from passing the prefix test for "...\\ParamImport".
            string baseFullPath = Path.GetFullPath(destPath);

            try
            {
                using (var s = new ZipInputStream(File.OpenRead(srcFile)))
                {
                    ZipEntry theEntry;

                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        string entryFullPath = Path.GetFullPath(Path.Combine(destPath, theEntry.Name));
                        // An entry such as "..\\x.txt" resolves outside and ends extraction; files
                        // already written stay on disk.
                        if (!entryFullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                        {
                            errorMsg = "压缩文件中包含无效的路径：" + theEntry.Name;
                            return false;
                        }
                        // For a top-level entry this is empty, so no folder is created;
                        // "sub/a.txt" gives "sub".
                        string directoryName = Path.GetDirectoryName(theEntry.Name);
                        string fileName = Path.GetFileName(theEntry.Name);
                        // 创建目录
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(destPath + directoryName);
                        }
                        if (!directoryName.EndsWith("\\"))
                        {
                            directoryName += "\\";
                        }
                        // Directory entries end in a separator and have an empty file name, so
                        // they only create folders.
                        if (fileName != String.Empty)
                        {
                            using (FileStream streamWriter = File.Create(destPath + theEntry.Name))
                            {
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    // Copies the current entry in 2048-byte chunks; Read returns 0
                                    // at the end of that entry, not of the whole archive.
                                    size = s.Read(data, 0, data.Length);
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
                    s.Close();
                }
            }
            catch (Exception exc)
            {
                // Any I/O or zip error is reduced to its message, and partly extracted files are
                // left in place.
                errorMsg = exc.Message;
                return false;
            }
            return true;
        }

        //压缩方法
        private static string _compSource = "";
        /// <summary>
        /// Sets the shared root before recursing; targetFile needs a folder part, since an empty
        /// directory name makes CreateDirectory throw.
        /// </summary>
        public static void Compress(string source, string targetFile)
        {
            _compSource = source;
            Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
            using (var s = new ZipOutputStream(File.Create(targetFile)))
            {
                // SharpZipLib levels run 0 to 9; 7 trades some speed for smaller output.
                s.SetLevel(7);
                DoCompress(source, s);
                // Finish writes the zip's central directory; without it the archive cannot be
                // read.
                s.Finish();
                s.Close();
            }
        }

        private static void DoCompress(string source, ZipOutputStream s)
        {
            // Returns files and subfolders; an empty subfolder adds no entry, so it is not
            // recreated on extraction.
            string[] fileList = Directory.GetFileSystemEntries(source);
            foreach (string file in fileList)
            {
                if (Directory.Exists(file))
                {
                    DoCompress(file, s);
                }
                else
                {
                    using (FileStream streamReader = File.OpenRead(file))
                    {
                        byte[] data = new byte[4096];
                        // Source "C:\\out" and file "C:\\out\\sub\\a.txt" give the entry name
                        // "sub\\a.txt"; the trim drops the leading separator either way.
                        ZipEntry entry = new ZipEntry(file.Substring(_compSource.Length).TrimStart('\\', '/'));
                        // Entries are stamped with the current time, not the file's own modified
                        // time.
                        entry.DateTime = DateTime.Now;
                        s.PutNextEntry(entry); //将entry一串字节数据加进s压缩文件流
                        int size;
                        // The last pass reads 0 bytes and writes nothing, so the loop ends without
                        // extra data.
                        do
                        {
                            size = streamReader.Read(data, 0, data.Length);
                            s.Write(data, 0, size);
                        }
                        while (size > 0); //反复读取数据并写入目标zip文件
                    }
                }
            }
        }


    }
}
