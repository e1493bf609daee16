/*
 * Turns the attachment zip archives of a data folder into BlobFile or BlobFiles objects, and turns
 * those objects into byte arrays keyed by file name. Both Get methods wrap the files of the folder
 * that GetUnZipFiles returns and open a FileStream for each one. Those streams stay open inside
 * the returned object, so the caller owns them. The runtime view controller is created on first
 * use and kept for the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 附件与字段的交互操作
    /// </summary>
    public partial class AttachDown : IAttachDown
    {
        #region 私有
        /// <summary>
        /// Filled lazily by the RunTimeViewController getter.
        /// </summary>
        private IRunTimeViewController _runTimeViewController;

        /// <summary>
        /// 获取IRunTimeViewController
        /// </summary>
        public IRunTimeViewController RunTimeViewController
        {
            get
            {
                if (_runTimeViewController == null)
                {
                    _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                }
                return _runTimeViewController;
            }
        }

        /// <summary>
        /// 从压缩包获得附件对象
        /// </summary>
        /// <param name="dataFileFloder">压缩包文件存储目录</param>
        /// <param name="attachInfo">附件压缩包文件名</param>
        /// <returns>附件对象</returns>
        public BlobFiles GetBlobFiles(string dataFileFloder, string attachInfo)
        {
            string filePath = GetUnZipFiles(dataFileFloder, attachInfo);
            BlobFiles blobFiles = new BlobFiles();
            // Every file in the unzipped folder becomes one section; ModifyTime is the current
            // time as text, not the file's own timestamp.
            foreach (var item in Directory.GetFiles(filePath))
            {
                BlobSection blobSection = new BlobSection();
                var fileInfo = new FileInfo(item);
                blobSection.FileName = fileInfo.Name;
                blobSection.ModifyTime = DateTime.Now.ToString();
                blobSection.DataStream = new FileStream(item, FileMode.Open);
                blobFiles.AddFile(blobSection);
            }
            return blobFiles;
        }

        /// <summary>
        /// 从压缩包获得附件对象
        /// </summary>
        /// <param name="dataFiles">压缩包文件存储目录</param>
        /// <param name="textInfo">附件压缩包文件名</param>
        /// <returns>附件对象</returns>
        public BlobFile GetBlobFile(string dataFiles, string textInfo)
        {
            string filePath = GetUnZipFiles(dataFiles, textInfo);
            BlobFile blobFile = new BlobFile();
            var fileNames = Directory.GetFiles(filePath);
            // Only the first file in the unzipped folder is wrapped; any others are ignored.
            var fileInfo = new FileInfo(fileNames[0]);
            BlobSection blobSection = new BlobSection();
            blobSection.FileName = fileInfo.Name;
            blobSection.ModifyTime = DateTime.Now.ToString();
            blobSection.DataStream = new FileStream(fileNames[0], FileMode.Open);
            blobFile.File = blobSection;
            return blobFile;
        }

        /// <summary>
        /// 获取附件对象的byte数组
        /// </summary>
        /// <param name="blobFiles">与字段交互的附件对象</param>
        /// <returns>附件对象Byte数组</returns>
        public Dictionary<string, byte[]> GetBlobFilesBytes(BlobFiles blobFiles)
        {
            // Returns null, rather than an empty dictionary, when there is nothing to read.
            if (blobFiles == null || blobFiles.FileCount == 0)
            {
                return null;
            }
            Dictionary<string, byte[]> fileBytes = new Dictionary<string, byte[]>(blobFiles.FileCount);
            for (int i = 0; i < blobFiles.FileCount; i++)
            {
                var blobSection = blobFiles[i];
                // Sections without a stream are skipped, so the dictionary can hold fewer entries
                // than FileCount.
                if (blobSection.DataStream != null)
                {
                    var bytes = new byte[blobSection.DataStream.Length];
                    // Sizes the buffer to the stream length and fills it with a single Read call.
                    blobSection.DataStream.Read(bytes, 0, bytes.Length);
                    var fileName = blobSection.FileName;
                    // A repeated file name gets the section index appended, so two sections named
                    // a.txt at indexes 0 and 3 become keys a.txt and a.txt3.
                    if (fileBytes.ContainsKey(fileName))
                    {
                        fileName = fileName + i;
                    }
                    fileBytes.Add(fileName, bytes);
                }

            }
            return fileBytes;
        }

        /// <summary>
        /// 获取附件对象的byte数组
        /// </summary>
        /// <param name="blobFile">与字段交互的附件对象</param>
        /// <returns>附件对象Byte数组</returns>
        public Dictionary<string, byte[]> GetBlobFileBytes(BlobFile blobFile)
        {
            // Returns null when the object is missing or holds no bytes; otherwise one entry keyed
            // by the wrapped file's name.
            if (blobFile == null || blobFile.DataBytes.Length == 0)
            {
                return null;
            }
            return new Dictionary<string, byte[]>(1) { { blobFile.File.FileName, blobFile.DataBytes } };
        }

        #endregion
    }
}
