/*
 * Loads a byte block into a BlobFiles container once, then answers each lookup by scanning its
 * sections for a FileGuid and copying the matching section's stream into a new byte array. Every
 * Find call reads the content again, so a caller that needs a file repeatedly can keep the
 * returned FileData.
 */
using System;
using System.IO;
using CaltaFen.ROL.DataAccess.Blob;

namespace com.miletra.io
{
    /// <summary>
    /// 按文件键读取一个附件组（BlobFiles 编码的数据，如附件型报表的 FormDefine.BinaryData）中的文件。
    /// 文件键是文件的 FileGuid，即附件编辑器交给页面的文件信息中的 FileGuid。
    /// </summary>
    public class FileDataAccess
    {
        private readonly BlobFiles _files;

        public FileDataAccess(byte[] data)
        {
            _files = new BlobFiles();
            _files.DataBytes = data;
        }

        /// <summary>
        /// 找出 FileGuid 等于 key 的文件；没有这个文件时返回 null。
        /// </summary>
        public FileData Find(string key)
        {
            // The scan is linear and returns the first section whose FileGuid equals key; a later
            // section with the same guid is never returned.
            for (int i = 0, n = _files.FileCount; i < n; i++)
            {
                BlobSection section = _files[i];
                // The string comparison is ordinal and case-sensitive, so a guid that differs only
                // in letter case is not found.
                if (section != null && key == section.FileGuid)
                {
                    return new FileData(ReadSection(section));
                }
            }
            return null;
        }

        /// <summary>
        /// 读出文件的全部内容；没有内容的文件得到空数组。
        /// </summary>
        private static byte[] ReadSection(BlobSection section)
        {
            Stream stream = section.DataStream;
            if (stream == null)
                return new byte[0];
            byte[] data = new byte[stream.Length];
            // Rewinding first means an earlier read of the same section does not shorten the copy.
            stream.Position = 0;
            int read = 0;
            int len;
            // Stream.Read may return fewer bytes than requested, so the loop repeats until the
            // array is full or Read returns 0; in the second case the unread tail stays zero.
            while (read < data.Length && (len = stream.Read(data, read, data.Length - read)) > 0)
            {
                read += len;
            }
            return data;
        }
    }
}
