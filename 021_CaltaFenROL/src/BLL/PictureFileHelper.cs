/*
 * Converts uploaded blob files into JSON-ready picture items and applies delete requests sent back
 * for them to the blob collection. GetFilesData wraps each BlobSection in a PictureFileItem, which
 * copies the section's info and description. For "image/" data types, the item also reads the
 * whole stream to produce Base64 text and records the bitmap's width and height in InfoData.
 * SetFilesData walks the dictionaries sent back for those items and removes from blobFiles only
 * the files whose state is Delete, matched by the GUID inside their InfoData. The class also holds
 * MIME type strings and a private ImageFormat-to-MIME mapping.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 描述：图片文件帮助类
    /// </summary>
    public class PictureFileHelper
    {
        #region 成员方法

        /// <summary>
        /// 得到上传文件数据
        /// </summary>
        /// <param name="blobFiles"></param>
        /// <returns></returns>
        public static JsonArray GetFilesData(DataAccess.Blob.BlobFiles blobFiles)
        {
            // Both null input and an empty collection yield null rather than an empty array, so
            // callers must check for null.
            if (blobFiles == null || blobFiles.FileCount < 1)
            {
                return null;
            }
            JsonArray filesData = new JsonArray();
            // Items keep the blob file order, one item per file index.
            for (int i = 0; i < blobFiles.FileCount; i++)
            {
                PictureFileItem fileItem = new PictureFileItem(blobFiles[i]);
                filesData.Add(fileItem);
            }

            return filesData;
        }

        /// <summary>
        /// 从filesData生成文件：图片或文件,并删除blobFiles中可能存在的冗余文件
        /// </summary>
        /// <param name="blobFiles"></param>
        /// <param name="filesData"></param>
        public static bool SetFilesData(DataAccess.Blob.BlobFiles blobFiles, JsonArray filesData)
        {
            // false is returned only for null filesData; entries that are skipped or match no file
            // still end in true.
            if (filesData == null)
            {
                return false;
            }

            foreach (object obj in filesData)
            {
                // Entries that are not string-keyed dictionaries, or that lack an InfoData
                // dictionary, are ignored.
                Dictionary<String, object> fileInfo = obj as Dictionary<String, object>;

                if (fileInfo != null)
                {
                    Dictionary<String, object> dics = null;

                    if (fileInfo.ContainsKey(PictureFileItem.InfoDataTag))
                    {
                        dics = fileInfo[PictureFileItem.InfoDataTag] as Dictionary<String, object>;
                    }

                    if (dics != null)
                    {
                        string guid = null;

                        // The GUID comes from the nested InfoData dictionary, not from the outer
                        // entry.
                        if (dics.ContainsKey(DataAccess.Blob.BlobSection.FileGuidTag) && dics[DataAccess.Blob.BlobSection.FileGuidTag] != null)
                        {
                            guid = dics[DataAccess.Blob.BlobSection.FileGuidTag].ToString();
                        }

                        if (fileInfo.ContainsKey(PictureFileItem.FileStateTag))
                        {
                            // The stored value is unboxed straight to StateCode, so a boxed value
                            // of an unrelated type, such as a string, throws InvalidCastException.
                            UI.Controls.Grid.FormDataFloadRegionData.StateCode state =
                                (UI.Controls.Grid.FormDataFloadRegionData.StateCode)fileInfo[PictureFileItem.FileStateTag];

                            // Insert, Update and any other state move on to the next entry; only
                            // Delete falls through to the removal below, and entries without a
                            // FileState key are never removed.
                            switch (state)
                            {
                                case UI.Controls.Grid.FormDataFloadRegionData.StateCode.Insert:
                                    continue;
                                case UI.Controls.Grid.FormDataFloadRegionData.StateCode.Update:
                                    continue;
                                case UI.Controls.Grid.FormDataFloadRegionData.StateCode.Delete:
                                    break;
                                default:
                                    continue;
                            }

                            if (!string.IsNullOrEmpty(guid))
                            {
                                // Only the first file with a matching GUID is removed and the loop
                                // stops at once, so the index shift from RemoveFile does not
                                // affect iteration; a GUID that matches nothing removes nothing.
                                for (int i = 0; i < blobFiles.FileCount; i++)
                                {
                                    string ta = blobFiles[i].FileGuid;

                                    if (guid.Equals(ta))
                                    {
                                        blobFiles.RemoveFile(i);
                                        break;
                                    }
                                }
                            }
                        }

                    }


                }
            }

            return true;
        }
        #endregion


        /// <summary>
        /// 图片格式定义
        /// </summary>
        #region ImageFormat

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

        /// <summary>
        /// 得到文件格式（类型）
        /// </summary>
        /// <param name="imageFormat"></param>
        /// <returns></returns>
        private static string GetMimeType(ImageFormat imageFormat)
        {
            // Each known format is compared in turn through ImageFormat.Equals; any format not
            // listed here yields null.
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
            else
            {
                return null;
            }
        }

    }

    /// <summary>
    /// 图片数据项
    /// </summary>
    [Serializable]
    public class PictureFileItem
    {
        #region Consts

        /// <summary>
        /// 文件头信息
        /// </summary>
        public const string InfoDataTag = "InfoData";

        /// <summary>
        /// Bitmap文件的Base64数据字符串，必须以"image/xxx"开头，xxx是格式标识文本
        /// </summary>
        public const string Base64DataTag = "Base64Data";

        /// <summary>
        /// Key under which SetFilesData reads an entry's StateCode; its text equals the FileState
        /// property name.
        /// </summary>
        public const string FileStateTag = "FileState";

        /// <summary>
        /// Keys that SetPictureInfo adds to InfoData for the bitmap size in pixels.
        /// </summary>
        public const string WidthTag = "Width";
        public const string HeightTag = "Height";
        /// <summary>
        /// Prefix that a BlobSection DataType must start with for the picture data to be read.
        /// </summary>
        public const string ImageFormatStartStr = "image/";

        #endregion

        #region Constructor

        public PictureFileItem()
        {
        }


        /// <summary>
        /// 以blobsection构造PictureFileItem
        /// </summary>
        /// <param name="blobSection"></param>
        public PictureFileItem(DataAccess.Blob.BlobSection blobSection)
        {
            if (blobSection == null)
            {
                throw new ArgumentNullException("blobSection");
            }

            // InfoData is taken from the section as is, and SetPictureInfo later adds keys to it,
            // so it must be non-null for image sections.
            this.InfoData = blobSection.InfoData;
            this.Description = blobSection.Description;
            // Items built from stored blobs start with state 0.
            this.FileState = 0;

            // Non-image sections, and those with no DataType, stop here and keep Base64Data null;
            // "image/png" continues, while "application/pdf" does not.
            if (blobSection.DataType == null || !blobSection.DataType.StartsWith(ImageFormatStartStr))
            {
                return;
            }

            SetPictureInfo(blobSection);
        }
        #endregion

        #region charpter3020

        private void SetPictureInfo(DataAccess.Blob.BlobSection blobSection)
        {
            long filelength = blobSection.DataStream.Length;
            // Number of 2048-byte chunks, rounded up: a 5000-byte stream gives two whole chunks
            // plus one partial chunk, so len is 3.
            long len = (filelength % 2048 == 0) ? filelength / 2048 : (filelength / 2048) + 1;
            byte[] tmpByte = new byte[2048];
            byte[] filebyte = new byte[filelength];

            for (int i = 0; i < len; i++)
            {
                // Each read asks for at most the bytes left; for 5000 bytes that is 2048, 2048 and
                // then 904, copied to offsets 0, 2048 and 4096.
                int filelegth = (int)(Math.Min(filelength - i * 2048, 2048));
                int length = blobSection.DataStream.Read(tmpByte, 0, filelegth);
                // Only the count actually returned by Read is copied into the output buffer.
                Array.Copy(tmpByte, 0, filebyte, i * 2048, length);
            }
            // FileGuid must be a GUID string, because new Guid throws FormatException otherwise;
            // it is passed as the key along with the full byte array.
            this.Base64Data = UI.Model.Service.ImageBytesCache.GetBase64Data(new Guid(blobSection.FileGuid), filebyte);
            // Bitmap is built from the bytes already read, since the source stream is now at its end.
            Bitmap bitmap = new Bitmap(new MemoryStream(filebyte));//charpter4010.添加读取图片宽高信息

            // Width and height values already present in InfoData are kept; only missing ones are
            // filled in from the bitmap.
            if (!InfoData.ContainsKey(WidthTag))
            {
                InfoData.Add(WidthTag, bitmap.Width);
            }

            if (!InfoData.ContainsKey(HeightTag))
            {
                InfoData.Add(HeightTag, bitmap.Height);
            }
        }
        #endregion

        #region PictureFileItem

        /// <summary>
        /// 文件头数据
        /// </summary>
        public UI.Model.Types.JsonObject InfoData
        {
            set;
            get;
        }

        /// <summary>
        /// 上传文件的描述
        /// </summary>
        public string Description
        {
            set;
            get;
        }

        /// <summary>
        /// Base64格式文件数据，Base64Data，Bitmap格式才有效
        /// </summary>
        public string Base64Data
        {
            set;
            get;
        }

        /// <summary>
        /// Set to 0 by the blob-based constructor; SetFilesData reads the same StateCode values
        /// from the incoming dictionaries.
        /// </summary>
        public UI.Controls.Grid.FormDataFloadRegionData.StateCode FileState
        {
            set;
            get;
        }
        #endregion
    }
}
