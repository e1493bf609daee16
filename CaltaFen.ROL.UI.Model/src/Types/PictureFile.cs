using System;
using System.Drawing.Imaging;
using Newtonsoft.Json;

namespace CaltaFen.ROL.UI.Model.Types
{
    /// <summary>
    /// 图片附件：内容以 Base64 文本传给页面，带图片的宽、高与格式。
    /// </summary>
    [Serializable]
    public class PictureFile : FileItem
    {
        /// <summary>空的图片项</summary>
        public PictureFile()
        {
        }

        /// <summary>图片项</summary>
        /// <param name="fileGuid">文件标识</param>
        /// <param name="fileName">文件名</param>
        /// <param name="description">说明</param>
        /// <param name="fileState">编辑状态</param>
        public PictureFile(String fileGuid, String fileName, String description, FileItemState fileState)
            : base(fileGuid, fileName, description, fileState)
        {
        }

        /// <summary>图片内容的 Base64 文本。</summary>
        public String Base64Data { get; set; }

        /// <summary>宽（像素）。</summary>
        public Int32 Width { get; set; }

        /// <summary>高（像素）。</summary>
        public Int32 Height { get; set; }

        /// <summary>图片格式。</summary>
        [JsonIgnore]
        public ImageFormat ImageFormat { get; set; }
    }
}
