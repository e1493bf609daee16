/*
 * Copies every file of an upload request into its own memory stream when it is built, so the files
 * can be stored and read after the request ends. NextSection then hands the files out in posting
 * order through a forward-only cursor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace CaltaFen.ROL.UI.Model.Types
{
    /// <summary>
    /// 一次上传请求送来的文件：按提交顺序以 NextSection 逐个取出，每个文件为一段（Section）。
    /// 文件内容在构造时读入内存，请求结束后仍可读取。
    /// </summary>
    [Serializable]
    public class UploadFileStream
    {
        private readonly List<Section> _sections = new List<Section>();
        /// <summary>
        /// Index of the next section to hand out; it only moves forward.
        /// </summary>
        private int _next;

        /// <summary>请求中上传的文件</summary>
        /// <param name="files">请求的文件集合（Request.Files）</param>
        public UploadFileStream(HttpFileCollectionBase files)
        {
            if (files == null) throw new ArgumentNullException("files");
            for (var i = 0; i < files.Count; i++)
            {
                var file = files[i];
                var data = new MemoryStream();
                if (file.InputStream != null)
                {
                    // Rewinding means a stream that was already read, for example by an earlier
                    // UploadFileStream over the same request, is still copied from its first byte.
                    if (file.InputStream.CanSeek) file.InputStream.Position = 0;
                    file.InputStream.CopyTo(data);
                }
                // The copy leaves the position at the end; resetting it means readers start at the
                // first byte.
                data.Position = 0;
                _sections.Add(new Section(file.FileName, data));
            }
        }

        /// <summary>
        /// 下一个上传的文件；没有更多文件时为 null。
        /// </summary>
        public Section NextSection()
        {
            // There is no reset: once all sections have been handed out, every call returns null.
            return _next < _sections.Count ? _sections[_next++] : null;
        }

        /// <summary>
        /// 上传的一个文件：文件名、大小与内容。
        /// </summary>
        [Serializable]
        public class Section
        {
            /// <summary>一个上传的文件</summary>
            /// <param name="fileName">客户端的文件名（可带路径）</param>
            /// <param name="dataStream">文件内容</param>
            public Section(String fileName, Stream dataStream)
            {
                // For example "C:\docs\a.png" becomes "a.png". An empty or null name becomes the
                // empty string.
                FileName = String.IsNullOrEmpty(fileName) ? String.Empty : Path.GetFileName(fileName);
                // A null stream becomes an empty one, so FileSize and SaveToFile still work and
                // give 0 bytes.
                DataStream = dataStream ?? new MemoryStream();
            }

            /// <summary>文件名，不含客户端的路径。</summary>
            public String FileName { get; private set; }

            /// <summary>文件字节数。</summary>
            public long FileSize
            {
                get { return DataStream.Length; }
            }

            /// <summary>文件内容。</summary>
            public Stream DataStream { get; private set; }

            /// <summary>把文件内容写到给定路径（已有的文件被覆盖）。</summary>
            public void SaveToFile(String path)
            {
                var dir = Path.GetDirectoryName(path);
                // A bare file name has no directory part, so the file is written relative to the
                // current directory.
                if (!String.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                if (DataStream.CanSeek) DataStream.Position = 0;
                using (var file = File.Create(path))
                {
                    DataStream.CopyTo(file);
                }
                // Rewinding after the copy lets the content be read or saved again in full.
                if (DataStream.CanSeek) DataStream.Position = 0;
            }
        }
    }
}
