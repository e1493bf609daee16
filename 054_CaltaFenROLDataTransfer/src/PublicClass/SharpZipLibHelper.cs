/*
 * Packs a folder into a zip file and unpacks zip files, using SharpZipLib. Compress hands the work
 * to FastZipFile, which runs FastZip's recursive CreateZip while the thread culture is switched to
 * zh-CN. Decompress reads entries one by one from a ZipInputStream and writes each under the
 * target folder. Before it creates any directory or file for an entry, it has IsInsideFolder check
 * that the entry's resolved path stays within that folder. DoCompress walks folders recursively
 * and writes each file as an entry through a caller-supplied ZipOutputStream.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    /// <summary>
    ///  基于 SharpZipLib 的压缩与解压帮助类。
    /// </summary>
    public class SharpZipLibHelper
    {
        /// <summary>
        /// DoCompress cuts _compSource.Length + 1 leading characters from each file path to form
        /// the entry name.
        /// </summary>
        private static string _compSource = "";


        /// <summary>
        /// 压缩文件
        /// </summary>
        public static void Compress(string source, string targetFile)
        {
            FastZipFile(source, targetFile);
        }

        private static void DoCompress(string source, ZipOutputStream s)
        {
            // Subfolders recurse into the same stream, so the archive comes out flat with
            // path-style entry names.
            string[] filenames = Directory.GetFileSystemEntries(source);
            foreach (string file in filenames)
            {
                if (Directory.Exists(file))
                {
                    DoCompress(file, s);
                }
                else
                {
                    using (FileStream fs = System.IO.File.OpenRead(file))
                    {
                        byte[] buffer = new byte[1024 * 4];
                        ZipEntry entry = new ZipEntry(file.Substring(_compSource.Length + 1));
                        entry.DateTime = DateTime.Now;
                        s.PutNextEntry(entry);

                        int sourceBytes;
                        // Copies in 4 KB chunks until Read returns 0, so the last pass writes zero
                        // bytes.
                        do
                        {
                            sourceBytes = fs.Read(buffer, 0, buffer.Length);
                            s.Write(buffer, 0, sourceBytes);
                        } while (sourceBytes > 0);
                    }
                }
            }
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        public static void Decompress(string sourceFile, string targetFolder)
        {
            if (!File.Exists(sourceFile))
            {
                throw new FileNotFoundException(string.Format("未能找到文件 '{0}' ", sourceFile));
            }

            if (!Directory.Exists(targetFolder))
            {
                Directory.CreateDirectory(targetFolder);
            }

            // The full path is resolved once and used as the root for every containment check
            // below.
            string targetFullPath = Path.GetFullPath(targetFolder);

            using (ZipInputStream s = new ZipInputStream(File.OpenRead(sourceFile)))
            {
                ZipEntry theEntry;
                // GetNextEntry returns null after the last entry, and the following reads then
                // return only that entry's data.
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string directoryName = Path.Combine(targetFolder, Path.GetDirectoryName(theEntry.Name));
                    string fileName = Path.Combine(directoryName, Path.GetFileName(theEntry.Name));

                    // Rejects any entry whose directory or file path resolves outside the target
                    // folder. The whole extraction then stops with an exception, and files already
                    // written stay on disk.
                    if (!IsInsideFolder(targetFullPath, directoryName) || !IsInsideFolder(targetFullPath, fileName))
                    {
                        throw new InvalidOperationException(string.Format("压缩包条目 '{0}' 不在解压目录内", theEntry.Name));
                    }

                    // create directory
                    if (directoryName.Length > 0)
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    // An entry whose name ends in a separator is a directory entry and has an
                    // empty file name, so only its folder is created.
                    if (Path.GetFileName(theEntry.Name) != String.Empty)
                    {
                        using (FileStream streamWriter = File.Create(fileName))
                        {
                            int size = 4096;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, which ends the
                                // copy loop for this file.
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
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Both sides are compared without trailing separators and case is ignored. For a root of
        /// C:\out, C:\out passes and C:\out\a passes. C:\out2\a fails because it must start with
        /// the root followed by a separator.
        /// </summary>
        private static bool IsInsideFolder(string baseFullPath, string path)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string root = baseFullPath.TrimEnd(separators);
            string fullPath = Path.GetFullPath(path);
            return string.Equals(fullPath.TrimEnd(separators), root, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        ///   <summary> 
        ///   FastZip 提供的快速压缩并不是真正的快速,而是命令的简便. 
        ///   FastZip is the proper name. It supports recursion and timestamped files. 
        ///   </summary> 
        ///   <param   name= "sourFolderPath "> 源文件将被压缩文件 </param> 
        ///   <param   name= "zipFileName "> 压缩生成的文件 </param>
        public static void FastZipFile(string sourFolderPath, string zipFileName)
        {
            // The current culture is saved and restored only after CreateZip returns, so FastZip
            // runs under zh-CN.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");

            FastZip fz = new FastZip();
            // The true argument makes it recurse into subfolders, and the null file filter applies
            // no filtering.
            fz.CreateZip(zipFileName, sourFolderPath, true, null);
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="zipFileName">压缩文件名</param> 
        /// <param name="desFolderPath">解压至文件夹路径</param>
        public static void FastUnZipFile(string zipFileName, string desFolderPath)
        {
            FastZip fz = new FastZip();
            // Extracts with a null filter through FastZip, with none of the per-entry path checks
            // that Decompress performs.
            fz.ExtractZip(zipFileName, desFolderPath, null);
        }
    }
}
