using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CaltaFen.ROL.UI.Model.Types
{
    /// <summary>
    /// 表单附件单元格中的一个文件。放入 JsonArray 后以 BlobSection 的标签名
    /// （FileGuid、FileName、Description、ModifyTime）及 FileState、CreatedTime、BytesData 写成 JSON。
    /// </summary>
    [Serializable]
    public class FileItem
    {
        /// <summary>空的文件项</summary>
        public FileItem()
        {
        }

        /// <summary>文件项</summary>
        /// <param name="fileGuid">文件标识</param>
        /// <param name="fileName">文件名</param>
        /// <param name="description">说明</param>
        /// <param name="fileState">编辑状态</param>
        public FileItem(String fileGuid, String fileName, String description, FileItemState fileState)
        {
            FileGuid = fileGuid;
            FileName = fileName;
            Description = description;
            FileState = fileState;
        }

        /// <summary>文件标识。</summary>
        public String FileGuid { get; set; }

        /// <summary>文件名。</summary>
        public String FileName { get; set; }

        /// <summary>说明。</summary>
        public String Description { get; set; }

        /// <summary>编辑状态。</summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public FileItemState FileState { get; set; }

        /// <summary>文件内容；只列出文件时为 null 或空。</summary>
        public Byte[] BytesData { get; set; }

        /// <summary>文件字节数。</summary>
        public Int64 FileSize { get; set; }

        /// <summary>创建时间。</summary>
        public String CreatedTime { get; set; }

        /// <summary>修改时间。</summary>
        [JsonProperty("ModifyTime")]
        public String ModifiedTime { get; set; }
    }
}
