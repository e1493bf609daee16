/*
 * Converts blob-file descriptors between their local form and their database form, reads their
 * relative path and loads file bytes through the configured transfer. The configuration is loaded
 * once on first need from the business config store under key "BlobFileConfig". It falls back to a
 * default config unless exactly one entry comes back. That config supplies the transfer type and
 * the set of blob field types, which GetTransferType, IsSaveInDb and IsInBlobConfigType read.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.BusinessConfig;

namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    /// <summary>
    /// 二进制文件处理工具。
    /// </summary>
    public class BlobFilesUtils
    {
        /// <summary>
        /// Stays null until GetBlobFileConfig runs; the BlobFileConfig property does not trigger
        /// loading.
        /// </summary>
        private static BlobFileConfig _blobFileConfig;

        /// <summary>
        /// 二进制文件配置。
        /// </summary>
        public static BlobFileConfig BlobFileConfig
        {
            get
            {
                return _blobFileConfig;
            }
        }

        /// <summary>
        /// 将指定的本地二进制文件信息复制一份，并用其写到数据库中。
        /// </summary>
        /// <param name="localBlobFiles">指定的本地二进制文件信息。</param>
        /// <param name="relativePath">相对路径。保存到文件系统中的相对目录。</param>
        /// <returns>复制出用于写到数据库的信息。</returns>
        public static BlobFiles GetDbBlobFiles(BlobFiles localBlobFiles, string relativePath)
        {
            // A null descriptor and one with zero files both throw ArgumentNullException.
            if ((localBlobFiles == null) || (localBlobFiles.FileCount <= 0))
            {
                throw new ArgumentNullException();
            }

            BlobFiles dbBlobFiles = new BlobFiles();

            // Each section is copied into a new BlobSection, so setting the path leaves the
            // caller's descriptor unchanged.
            for (int i = 0; i < localBlobFiles.FileCount; i++)
            {
                BlobSection localFile = localBlobFiles[i];
                BlobSection dbFile = new BlobSection();
                dbFile.CopyFrom(localFile);
                dbFile.FileRelativePath = relativePath;
                dbBlobFiles.AddFile(dbFile);
            }

            return dbBlobFiles;
        }

        /// <summary>
        /// 将指定的本地二进制文件信息复制一份，并用其写到数据库中。
        /// </summary>
        /// <param name="localBlobFiles">指定的本地二进制文件信息。</param>
        /// <returns>复制出用于写到数据库的信息。</returns>
        public static BlobFiles GetDbBlobFiles(BlobFiles localBlobFiles)
        {
            // Same copy as the overload above, but each section keeps the relative path it was
            // copied with.
            if ((localBlobFiles == null) || (localBlobFiles.FileCount <= 0))
            {
                throw new ArgumentNullException();
            }

            BlobFiles dbBlobFiles = new BlobFiles();

            for (int i = 0; i < localBlobFiles.FileCount; i++)
            {
                BlobSection localFile = localBlobFiles[i];
                BlobSection dbFile = new BlobSection();
                dbFile.CopyFrom(localFile);
                dbBlobFiles.AddFile(dbFile);
            }

            return dbBlobFiles;
        }

        /// <summary>
        /// 修改二进制文件信息中的相对路径。
        /// </summary>
        /// <param name="localBlobFiles">二进制文件信息。</param>
        /// <param name="relativePath">相对路径。</param>
        public static void ModifyRelativePath(BlobFiles localBlobFiles, string relativePath)
        {
            // Changes the caller's descriptor in place, giving every section the same path; a null
            // or empty path throws.
            if ((localBlobFiles == null) || (localBlobFiles.FileCount <= 0))
            {
                throw new ArgumentNullException();
            }

            if (string.IsNullOrEmpty(relativePath))
            {
                throw new ArgumentException("相对路径不能为空。");
            }

            for (int i = 0; i < localBlobFiles.FileCount; i++)
            {
                BlobSection localFile = localBlobFiles[i];
                localFile.FileRelativePath = relativePath;
            }
        }

        /// <summary>
        /// 从数据库中二进制文件信息中获取保存在具体的二进制文件的目录。
        /// <para>此值是在保存二进制文件到文件系统中的时候，二进制文件制定的。</para>
        /// </summary>
        /// <param name="dbBlobFiles">数据库中二进制文件信息。</param>
        /// <returns>相对的目录信息。</returns>
        public static string GetRelativePath(BlobFiles dbBlobFiles)
        {
            if ((dbBlobFiles == null) || (dbBlobFiles.FileCount <= 0))
            {
                throw new ArgumentNullException();
            }

            // Only the first section is read; the methods above give every section one shared
            // path.
            string relativePath = dbBlobFiles[0].FileRelativePath;

            if (string.IsNullOrEmpty(relativePath))
            {
                throw new ArgumentNullException();
            }

            return relativePath;
        }

        /// <summary>
        /// 取得本地的二进制文件信息。
        /// </summary>
        /// <param name="dbBlobFiles">数据库中二进制文件信息。</param>
        /// <param name="transferType">二进制文件的传输方式。</param>
        public static BlobFiles GetLocalBlobFiles(BlobFiles dbBlobFiles, BlobFileTransferEnum transferType)
        {
            if ((dbBlobFiles == null) || (dbBlobFiles.FileCount <= 0))
            {
                throw new ArgumentNullException();
            }
            // StoreDB keeps the data in the database, so there is no file to load.
            if (transferType == BlobFileTransferEnum.StoreDB)
            {
                throw new System.ComponentModel.InvalidEnumArgumentException();
            }

            string relativePath = dbBlobFiles[0].FileRelativePath;

            if (string.IsNullOrEmpty(relativePath))
            {
                throw new ArgumentNullException();
            }

            //获取文件
            IBlobFileTransfer blobFileTransfer = BlobFileTransferFactory.NewInstance(transferType);
            byte[] data = blobFileTransfer.LoadBlobFiles(relativePath);
            // A null result from the transfer means nothing was found at the path and becomes
            // FileNotFoundException.
            if (data == null)
            {
                throw new System.IO.FileNotFoundException();
            }

            // The loaded bytes are the serialized descriptor, so assigning DataBytes rebuilds its
            // sections.
            BlobFiles localBlobFiles = new BlobFiles();
            localBlobFiles.DataBytes = data;

            return localBlobFiles;
        }

        private static readonly object _blobFileConfigLock = new object();

        /// <summary>
        /// The check and both assignments run under a lock, so only one first call queries the
        /// config and adds field types to the shared HashSet.
        /// </summary>
        private static void GetBlobFileConfig()
        {
            lock (_blobFileConfigLock)
            if (_blobFileConfig == null)
            {
                var result =
                    BusinessConfigManagerFactory.NewInstance().GetController().QueryConfigByConfigKey("BlobFileConfig", new ConfigConvert<BlobFileConfig>(BlobFileConfig.GetBlobFileConfig));
                // No entry or more than one entry both fall back to a default BlobFileConfig.
                if ((result == null) || (result.Count != 1))
                {
                    _blobFileConfig = new BlobFileConfig();
                }
                else
                {
                    _blobFileConfig = result[0].Config;
                }

                foreach (int fieldType in _blobFileConfig.FieldTypes)
                {
                    // Each value is cast to byte before FieldType, so values above 255 wrap; for
                    // example, 260 becomes 4.
                    _blobFileTypes.Add((FieldType)(byte)fieldType);
                }
            }
        }

        /// <summary>
        /// 取得二进制文件保存使用的方式。
        /// </summary>
        public static BlobFileTransferEnum GetTransferType()
        {
            GetBlobFileConfig();

            // Every call first makes sure the config is loaded, then casts the stored integer to
            // the enum.
            return (BlobFileTransferEnum)_blobFileConfig.BlobFileTransferType;
        }


        /// <summary>
        /// Filled once from the config's FieldTypes during the first load.
        /// </summary>
        private static HashSet<FieldType> _blobFileTypes = new HashSet<FieldType>();

        /// <summary>
        /// 指示指定的字段类型是否属于配置中的二进制文件字段类型。
        /// </summary>
        /// <param name="fieldType">字段类型。</param>
        public static bool IsInBlobConfigType(FieldType fieldType)
        {
            GetBlobFileConfig();
            return _blobFileTypes.Contains(fieldType);
        }

        /// <summary>
        /// 指示二进制文件是否保存在数据库中。
        /// </summary>
        /// <param name="type">二进制文件的传输方式。</param>
        public static bool IsSaveInDb(BlobFileTransferEnum type)
        {
            return (type == BlobFileTransferEnum.StoreDB);
        }

        /// <summary>
        /// 指示二进制文件是否保存在数据库中。
        /// </summary>
        public static bool IsSaveInDb()
        {
            // True only when the configured transfer type is StoreDB.
            return IsSaveInDb(GetTransferType());
        }


    }
}
