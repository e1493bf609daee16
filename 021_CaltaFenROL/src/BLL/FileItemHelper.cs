/*
 * Converts between stored blob file sections and file records exchanged as JSON arrays. On the
 * query side, SetFilesData walks a BlobFiles collection and builds a FileItem or PictureFile for
 * each section, reading each section's DataStream through GetBytesData. On the update side,
 * GetFilesData walks a JsonArray of dictionaries and acts on each record's FileState value,
 * changing the BlobFiles passed in. An Insert adds a new section built from uploaded bytes, a
 * Modified record updates a matching section's description and time, and a Deleted record removes
 * a matching section.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI.Model.Types;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using CaltaFen.ROL.UI.Model.Service;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Holds only static members and constants, so it is used without creating an instance.
    /// </summary>
    public sealed class FileItemHelper
    {
        #region MIME TYPE
        /// <summary>
        /// MIME strings returned by GetMimeType, which stores them as the DataType of inserted
        /// picture sections.
        /// </summary>
        public static readonly string BMP = "image/bmp";
        public static readonly string EMF = "image/emf";
        public static readonly string EXIF = "image/exif";
        public static readonly string GIF = "image/gif";
        public static readonly string ICO = "image/x-icon";
        public static readonly string JPG = "image/jpeg";
        public static readonly string MEMORYBMP = "image/memorybmp";
        public static readonly string PNG = "image/png";
        public static readonly string TIFF = "image/tiff";
        public static readonly string WMF = "image/wmf";
        #endregion

        #region 属性Tag
        /// <summary>
        /// Keys looked up in each record dictionary by GetFilesData and the helpers it calls,
        /// alongside the tag constants defined on BlobSection.
        /// </summary>
        public const string FileStateTag = "FileState";
        public const string CreatedTimeTag = "CreatedTime";
        public const string BytesDataTag = "BytesData";
        #endregion

        #region 用于查询
        /// <summary>
        /// Returns null, not an empty array, when the collection is null or has no files. Sections
        /// that produce no item are skipped, so the array can be shorter than FileCount.
        /// getDetailInfo only decides whether the raw or base64 payload is included; size, time and
        /// picture dimensions are always filled.
        /// </summary>
        public static JsonArray SetFilesData(FileItemType fileType, BlobFiles blobFiles, bool getDetailInfo = false)
        {
            if (blobFiles == null || blobFiles.FileCount < 1)
            {
                return null;
            }
            JsonArray filesData = new JsonArray();

            for (int i = 0; i < blobFiles.FileCount; i++)
            {
                FileItem fileItem = GetFileItem(fileType, blobFiles[i], getDetailInfo);
                if (fileItem == null)
                {
                    continue;
                }
                filesData.Add(fileItem);
            }
            return filesData;
        }
        /// <summary>
        /// Dispatches on the item type. Any FileItemType other than File or Picture leaves the
        /// result null, so SetFilesData skips that section.
        /// </summary>
        private static FileItem GetFileItem(FileItemType fileType, BlobSection blobSection, bool getDetailInfo)
        {
            if (blobSection == null)
            {
                return null;
            }
            FileItem fileItem = null;
            switch (fileType)
            {
                case FileItemType.File:
                    fileItem = GetFileItem(blobSection, getDetailInfo);
                    break;
                case FileItemType.Picture:
                    fileItem = GetPictureFile(blobSection, getDetailInfo);
                    break;
            }
            return fileItem;
        }
        private static FileItem GetFileItem(BlobSection blobSection, bool getDetailInfo)
        {
            if (blobSection == null)
            {
                return null;
            }
            FileItem fileItem = new FileItem(blobSection.FileGuid, blobSection.FileName, blobSection.Description, FileItemState.Normal);
            // The bytes are read whether or not they are returned; when getDetailInfo is false
            // they are dropped.
            byte[] bytesData = GetBytesData(blobSection);
            fileItem.BytesData = getDetailInfo ? bytesData : null;
            // FileSize comes from the stream's Length, not from the number of bytes actually
            // copied.
            fileItem.FileSize = blobSection.DataStream.Length;
            fileItem.CreatedTime = blobSection.ModifyTime;
            return fileItem;
        }
        private static PictureFile GetPictureFile(BlobSection blobSection, bool getDetailInfo)
        {
            if (blobSection == null)
            {
                return null;
            }
            PictureFile pictureFile = new PictureFile(blobSection.FileGuid, blobSection.FileName, blobSection.Description, FileItemState.Normal);
            byte[] bytesData = GetBytesData(blobSection);
            // The base64 text is fetched through ImageBytesCache, keyed by the section's GUID. new
            // Guid throws FormatException if FileGuid is not a valid GUID string. The bytes are
            // read even when the base64 is not returned, because the bitmap below needs them.
            string base64Data = ImageBytesCache.GetBase64Data(new Guid(blobSection.FileGuid), bytesData);
            pictureFile.Base64Data = getDetailInfo ? base64Data : null;
            pictureFile.FileSize = blobSection.DataStream.Length;
            pictureFile.CreatedTime = blobSection.ModifyTime;

            // Decodes the whole byte array only to learn its width and height, so bytes that are
            // not a decodable image throw here instead of producing an item.
            Bitmap bitmap = new Bitmap(new MemoryStream(bytesData));
            pictureFile.Width = bitmap.Width;
            pictureFile.Height = bitmap.Height;
            return pictureFile;
        }
        /// <summary>
        /// Copies the whole DataStream into a new array of its Length, reading pieces of at most
        /// 2048 bytes. For a length of 5000, 5000 % 2048 is 904, so pieceCount is 2 + 1 = 3 and the
        /// reads ask for 2048, 2048 and 904 bytes. A length of 4096 gives exactly 2 pieces, and a
        /// length of 0 gives an empty array with no reads.
        /// </summary>
        public static byte[] GetBytesData(BlobSection blobSection)
        {
            if (blobSection == null)
            {
                return null;
            }

            long length = blobSection.DataStream.Length;
            long pieceCount = length % 2048 == 0 ? length / 2048 : length / 2048 + 1;
            byte[] dataPiece = new byte[2048];
            byte[] bytesData = new byte[length];

            for (int i = 0; i < pieceCount; i++)
            {
                // Clamps the last piece to the remaining length, so the read never asks for more
                // than is left.
                int count = (int)Math.Min(length - i * 2048, 2048);
                int piece = blobSection.DataStream.Read(dataPiece, 0, count);
                // Only the count that Read actually returned is copied, placed at the offset given
                // by the piece index.
                Array.Copy(dataPiece, 0, bytesData, i * 2048, piece);
            }

            return bytesData;
        }
        #endregion

        #region 用于更新
        /// <summary>
        /// Returns false only when filesData is null. Otherwise it returns true even if every
        /// record was skipped. Records that are not dictionaries, or that have no FileState, are
        /// ignored, and so are Insert, Modified and Deleted records without a GUID.
        /// </summary>
        public static bool GetFilesData(FileItemType fileType, BlobFiles blobFiles, JsonArray filesData, bool isWebRequest)
        {
            if (filesData == null)
            {
                return false;
            }
            foreach (object item in filesData)
            {
                Dictionary<string, object> fileData = item as Dictionary<string, object>;
                if (fileData == null)
                {
                    continue;
                }
                string fileGuid = null;
                if (fileData.ContainsKey(BlobSection.FileGuidTag) && fileData[BlobSection.FileGuidTag] != null)
                {
                    fileGuid = fileData[BlobSection.FileGuidTag].ToString();
                }
                //对file的operation做相应的操作
                if (fileData.ContainsKey(FileStateTag))
                {
                    // This unboxing cast needs the stored value to be a boxed FileItemState or a
                    // boxed value of its underlying integer type; any other type throws
                    // InvalidCastException.
                    FileItemState fileState = (FileItemState)fileData[FileStateTag];
                    switch (fileState)
                    {
                        case FileItemState.Insert://添加
                            if (string.IsNullOrEmpty(fileGuid))
                            {
                                // Inside the switch, continue moves on to the next record of the
                                // foreach loop.
                                continue;
                            }
                            BlobSection blobSection = null;
                            // These are two separate checks. A type that is neither File nor
                            // Picture leaves blobSection null, and the record is skipped.
                            if (fileType.Equals(FileItemType.File))
                            {
                                blobSection = GetNormalFileInfo(fileData, fileGuid, isWebRequest);
                            }
                            if (fileType.Equals(FileItemType.Picture))
                            {
                                blobSection = GetPictureFileInfo(fileData, fileGuid);
                            }
                            if (blobSection == null)
                            {
                                continue;
                            }
                            blobFiles.AddFile(blobSection);
                            break;
                        case FileItemState.Modified://修改
                            if (string.IsNullOrEmpty(fileGuid))
                            {
                                continue;
                            }
                            // A linear search that takes the first section whose GUID matches
                            // exactly, using ordinal, case-sensitive string equality.
                            BlobSection blobSectiony = null;
                            for (int i = 0; i < blobFiles.FileCount; i++)
                            {
                                string blobFileGuid = blobFiles[i].FileGuid;
                                if (fileGuid.Equals(blobFileGuid))
                                {
                                    blobSectiony = blobFiles[i];
                                    break;
                                }
                            }
                            if (blobSectiony == null)
                            {
                                continue;
                            }
                            if (fileData.ContainsKey(BlobSection.DescriptionTag) && fileData[BlobSection.DescriptionTag] != null)
                            {
                                blobSectiony.Description = fileData[BlobSection.DescriptionTag].ToString();
                            }
                            // The timestamp is stored as a string formatted by the current
                            // culture.
                            blobSectiony.ModifyTime = System.DateTime.Now.ToString();
                            break;
                        case FileItemState.Deleted://删除
                            if (string.IsNullOrEmpty(fileGuid))
                            {
                                continue;
                            }
                            // Only the first matching section is removed. The break also stops the
                            // loop from continuing over indexes that the removal has shifted.
                            for (int i = 0; i < blobFiles.FileCount; i++)
                            {
                                string blobFileGuid = blobFiles[i].FileGuid;
                                if (fileGuid.Equals(blobFileGuid))
                                {
                                    blobFiles.RemoveFile(i);
                                    break;
                                }
                            }
                            break;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns null when no uploaded bytes are found, which makes the caller skip the Insert.
        /// Web requests fetch the bytes from ModelUploadServiceHandler; all other requests read
        /// "&lt;guid&gt;.dat" from a temporary upload folder under the application base directory.
        /// </summary>
        private static BlobSection GetNormalFileInfo(Dictionary<string, object> fileData, string fileGuid, bool isWebRequest)
        {
            byte[] bytes = null;
            if (isWebRequest)
            {
                bytes = ModelUploadServiceHandler.GetAttachedFile(fileGuid);
            }
            else
            {
                string TempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\TmpFile\TmpUploadFile");
                string TempRoot = Path.GetFullPath(TempPath);
                // The trailing separator makes the prefix test below match only paths inside the
                // folder, not a sibling folder whose name begins with the same text.
                if (!TempRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    TempRoot += Path.DirectorySeparatorChar;
                }
                // The full path resolves any relative segments in the GUID. For example, "..\x"
                // resolves to Data\TmpFile\x.dat, which fails the prefix test and leaves bytes
                // null.
                string TempFile = Path.GetFullPath(Path.Combine(TempPath, string.Format("{0}.dat", fileGuid)));
                if (TempFile.StartsWith(TempRoot, StringComparison.OrdinalIgnoreCase) && File.Exists(TempFile))
                {
                    using (Stream fileStream = File.OpenRead(TempFile))
                    {
                        bytes = new byte[fileStream.Length];
                        fileStream.Read(bytes, 0, bytes.Length);
                    }
                }
            }
            if (bytes == null)
            {
                return null;
            }
            BlobSection blobSection = new BlobSection();
            if (fileData.ContainsKey(BlobSection.FileNameTag) && fileData[BlobSection.FileNameTag] != null)
            {
                blobSection.FileName = fileData[BlobSection.FileNameTag].ToString();
            }
            // The record's CreatedTime, if present, becomes the section's ModifyTime; otherwise
            // the current time is used.
            if (fileData.ContainsKey(CreatedTimeTag) && fileData[CreatedTimeTag] != null)
            {
                blobSection.ModifyTime = fileData[CreatedTimeTag].ToString();
            }
            else
            {
                blobSection.ModifyTime = System.DateTime.Now.ToString();
            }
            if (fileData.ContainsKey(BlobSection.DescriptionTag) && fileData[BlobSection.DescriptionTag] != null)
            {
                blobSection.Description = fileData[BlobSection.DescriptionTag].ToString();
            }
            // The section's DataStream wraps the uploaded bytes directly, so the stream's Length
            // equals the uploaded size.
            MemoryStream memoryStream = new MemoryStream(bytes);
            blobSection.DataStream = memoryStream;
            return blobSection;
        }
        /// <summary>
        /// Builds the section from the picture that ModelUploadServiceHandler holds for the GUID,
        /// and returns null when none is found. The file name comes from that picture, not from the
        /// record; only the description is taken from the record.
        /// </summary>
        private static BlobSection GetPictureFileInfo(Dictionary<string, object> fileData, string fileGuid)
        {
            PictureFile fileItem = ModelUploadServiceHandler.GetPictureFile(fileGuid);
            if (fileItem == null)
            {
                return null;
            }
            BlobSection blobSection = new BlobSection();
            blobSection.FileName = fileItem.FileName;
            blobSection.DataType = GetMimeType(fileItem.ImageFormat);
            blobSection.ModifyTime = System.DateTime.Now.ToString();
            if (fileData.ContainsKey(BlobSection.DescriptionTag) && fileData[BlobSection.DescriptionTag] != null)
            {
                blobSection.Description = fileData[BlobSection.DescriptionTag].ToString();
            }
            // Convert.FromBase64String throws FormatException on text that is not valid base64,
            // and ArgumentNullException if Base64Data is null.
            byte[] bytes = Convert.FromBase64String(fileItem.Base64Data);
            MemoryStream memoryStream = new MemoryStream(bytes);
            blobSection.DataStream = memoryStream;
            return blobSection;
        }
        /// <summary>
        /// ImageFormat.Equals compares the formats' GUIDs. Any format not listed here returns null,
        /// which then becomes the section's DataType.
        /// </summary>
        private static string GetMimeType(ImageFormat imageFormat)
        {
            if (imageFormat.Equals(ImageFormat.Bmp))
            {
                return BMP;
            }
            else if (imageFormat.Equals(ImageFormat.Emf))
            {
                return EMF;
            }
            else if (imageFormat.Equals(ImageFormat.Exif))
            {
                return EXIF;
            }
            else if (imageFormat.Equals(ImageFormat.Gif))
            {
                return GIF;
            }
            else if (imageFormat.Equals(ImageFormat.Icon))
            {
                return ICO;
            }
            else if (imageFormat.Equals(ImageFormat.Jpeg))
            {
                return JPG;
            }
            else if (imageFormat.Equals(ImageFormat.MemoryBmp))
            {
                return MEMORYBMP;
            }
            else if (imageFormat.Equals(ImageFormat.Png))
            {
                return PNG;
            }
            else if (imageFormat.Equals(ImageFormat.Tiff))
            {
                return TIFF;
            }
            else if (imageFormat.Equals(ImageFormat.Wmf))
            {
                return WMF;
            }
            return null;
        }
        #endregion
    }
}
